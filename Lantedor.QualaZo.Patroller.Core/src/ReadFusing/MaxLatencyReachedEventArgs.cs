using System;

namespace Lantedor.QualaZo.Patroller.Core.ReadFusing
{
    /// <summary>
    /// EventArgs for MaxLatencyReached event.
    /// </summary>
    /// <typeparam name="T">Type of the object that reached the latency.</typeparam>
    internal class MaxLatencyReachedEventArgs<T> : EventArgs
    {
        /// <summary>
        /// The object associated with the max latency.
        /// </summary>
        public T Object { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MaxLatencyReachedEventArgs{T}"/> class.
        /// </summary>
        public MaxLatencyReachedEventArgs(T o)
        {
            // The object is stored as given; null is accepted if T allows it.
            Object = o;
        }
    }
}
