using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Common.Addins.Contexts
{
    /// <summary>
    /// This interface can be implemented to control patroller behavior after plate reads are analyzed
    /// </summary>
    public interface IVehicleValidator
    {
        /// <summary>
        /// This method controls the action taken after plate reads are analyzed. Default behavior is to pass the vehicle along.
        /// </summary>
        /// <param name="vehicle">The vehicle analyzed</param>
        /// <returns>The vehicle that will be transmitted by the server</returns>
        Vehicle OnVehicle(Vehicle vehicle);
    }
}
