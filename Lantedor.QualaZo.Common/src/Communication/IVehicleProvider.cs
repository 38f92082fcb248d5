using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;

namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// Interface for all classes implementing the Vehicle Changed Listeners
    /// </summary>
    public interface IVehicleProvider : IProvider<IVehicleListener>
    {
        /// <summary>
        /// Gets or sets the type of the read.
        /// </summary>
        /// <value>The type of the read.</value>
        ReadType ReadType { get; set; }

        /// <summary>
        /// Raised when a patroller vehicle state has changed (speed, position, etc.)
        /// </summary>
        event ProviderEventArgsDelegate<IVehicleProvider, VehicleChangedEventArgs>
            VehicleChanged;

        /// <summary>
        /// Creates a new vehicle from manual capture.
        /// </summary>
        /// <param name="plateNumber">The plate number.</param>
        /// <param name="plateState">State of the plate.</param>
        /// <param name="cameraOrientation">The camera orientation.</param>
        void GetVehicleFromManualCapture(string plateNumber, string plateState,
            CameraOrientationType cameraOrientation);

        /// <summary>
        /// Updates a vehicle.
        /// </summary>
        /// <param name="vehicle">The vehicle.</param>
        /// <param name="plateNumber">The plate number.</param>
        /// <param name="plateState">State of the plate.</param>
        void UpdateVehicle(Vehicle vehicle, string plateNumber, string plateState);
    }
}
