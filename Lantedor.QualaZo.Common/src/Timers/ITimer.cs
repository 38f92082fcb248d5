using System;

namespace Lantedor.QualaZo.Common.Timers
{
    /// <summary>
    /// Timer.
    /// </summary>
    public interface ITimer : IDisposable
    {
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ITimer"/> auto resets.
        /// </summary>
        bool AutoReset {get; set;}

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ITimer"/> enabled.
        /// </summary>
        bool Enabled {get; set;}

        /// <summary>
        /// Gets or sets the interval.
        /// </summary>
        double Interval {get; set;}

        /// <summary>
        /// Occurs when [elapsed].
        /// </summary>
        event EventHandler<TimeElapsedEventArgs> Elapsed;

        /// <summary>
        /// Closes this instance.
        /// </summary>
        void Close();

        /// <summary>
        /// Disposes the specified handle.
        /// </summary>
        /// <param name="handle">The handle.</param>
        void Dispose(System.Threading.WaitHandle handle);

        /// <summary>
        /// Starts this instance.
        /// </summary>
        void Start();

        /// <summary>
        /// Stops this instance.
        /// </summary>
        void Stop();
    }
}
