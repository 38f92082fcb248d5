using System;
using Lantedor.QualaZo.Configuration;

namespace Lantedor.QualaZo.Patroller.Core.Devices
{
    /// <summary>
    /// Is operational event Args
    /// </summary>
    public class IsOperationalEventArgs : EventArgs
    {
        #region Properties
        /// <summary>
        /// Indicates whether the device is operational
        /// </summary>
        public bool IsOperational { get; set; }
        #endregion
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="isOperational">Indicates whether the device is operational</param>
        public IsOperationalEventArgs(bool isOperational)
        {
            // Stores whether the device reported itself operational when the event was raised.
            IsOperational = isOperational;
        }
    }
}
