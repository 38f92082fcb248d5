using Lantedor.QualaZo.Common.Enumerations;

namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// Listener interface for classes handling the vehicle provider raised events.
    /// </summary>
    public interface IVehicleListener : IListener
    {
        /// <summary>
        /// Process that handles all vehicle changes events such as position changed, speed direction changed, license plate properties changed, etc...
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="e">The <see cref="VehicleChangedEventArgs"/> instance containing the event data.</param>
        void HandleVehicleChanged(IVehicleProvider source, VehicleChangedEventArgs e);
    }
}
