using System;

namespace Lantedor.QualaZo.CurbSense.Events
{
    /// <summary>
    /// Class to represent event arguments of New read event.
    /// </summary>
    public class ReadEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the id of the new read.
        /// </summary>
        public Guid Id
        {
            get;
        }

        /// <summary>
        /// Constructor of <see cref="ReadEventArgs"/>.
        /// </summary>
        /// <param name="id">A new read id</param>
        public ReadEventArgs(Guid id)
        {
            // Guid.Empty is accepted as is.
            Id = id;
        }

    }
}
