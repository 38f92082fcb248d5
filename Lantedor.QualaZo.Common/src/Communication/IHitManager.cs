/*
 * Extends the hit provider with a read-processed event and two entry points: registering a hit,
 * and handing in a vehicle received through data sharing.
 */
using System;

using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// Implementers must also provide every IHitProvider member, including the listener Add and
    /// Remove methods.
    /// </summary>
    public interface IHitManager : IHitProvider
    {
        /// <summary>
        /// Occurs when a read is processed.
        /// </summary>
        event EventHandler<VehicleProcessedEventArgs> ReadProcessed;

        /// <summary>
        /// Registers the hit.
        /// </summary>
        /// <param name="legacyHit">The legacy hit.</param>
        void RegisterHit(Hit legacyHit);

        /// <summary>
        /// Handles the vehicle from data sharing.
        /// </summary>
        /// <param name="vehicle">The vehicle.</param>
        void HandleVehicleFromDataSharing(Vehicle vehicle);
    }
}
