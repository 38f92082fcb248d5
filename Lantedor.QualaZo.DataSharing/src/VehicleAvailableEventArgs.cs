using System;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.DataSharing
{
    /// <summary>
    /// The event arguments for the VehicleAvailable event.
    /// </summary>
    internal sealed class VehicleAvailableEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the vehicle.
        /// </summary>
        public Vehicle Vehicle { get; private set; }

        /// <summary>
        /// Gets the IsResumed flag.
        /// </summary>
        public bool IsResumed { get; private set; }

        /// <summary>
        /// Initializes an instance of <see cref="VehicleAvailableEventArgs"/> class with the specified parameters.
        /// </summary>
        /// <param name="vehicle">The vehicle.</param>
        /// <param name="isResumed">True if the upload is resumed; otherwise, false.</param>
        public VehicleAvailableEventArgs(Vehicle vehicle, bool isResumed)
        {
            // A null vehicle throws here, so a hit with no overtime vehicle fails when its event
            // is raised.
            Guard.ArgumentNotNull(vehicle, nameof(vehicle));
            Vehicle = vehicle;
            IsResumed = isResumed;
        }
    }
}
