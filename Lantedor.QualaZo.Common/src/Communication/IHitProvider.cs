using System;
using System.Collections.Generic;
using System.Threading;

using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// Interface for all classes implementing the Hit Changed Listeners.
    /// </summary>
    public interface IHitProvider : IProvider<IHitListener>
    {
        /// <summary>
        /// Raised when a hit has changed.
        /// </summary>
        event ProviderEventArgsDelegate<IHitProvider, HitChangedEventArgs> HitChanged;

        /// <summary>
        /// Raised when the permit file is finished parsing.
        /// </summary>
        event PermitFileParsedDelegate PermitFileParsed;

        /// <summary>
        /// Gets the current hit.
        /// </summary>
        Hit Hit { get; }

        /// <summary>
        /// Gets a value indicating whether multiple hits in a row are allowed.
        /// </summary>
        bool AllowMultipleHitsInARow { get; }

        /// <summary>
        /// Gets a value indicating whether overtime is used.
        /// </summary>
        bool UseOvertime { get; }

        /// <summary>
        /// Gets a value indicating whether permits are used.
        /// </summary>
        bool UsePermit { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this is the first file transfer since logon.
        /// </summary>
        bool FirstFileTransferSinceLogon { get; set; }

        /// <summary>
        /// Gets the attributes of a vehicle after it was edited.
        /// </summary>
        /// <param name="vehicle">The vehicle.</param>
        void GetAttributesAfterEdit(Vehicle vehicle);

        /// <summary>
        /// Checks the vehicle for hits.
        /// </summary>
        /// <param name="pVehicle">The vehicle.</param>
        void CheckVehicleForHits(Vehicle pVehicle);

        /// <summary>
        /// Adds a manual hotlist entry.
        /// </summary>
        /// <param name="plateListEntry">The entry to add.</param>
        /// <returns><c>true</c> if the entry was added; otherwise, <c>false</c>.</returns>
        bool AddManualHotlistEntry(ManualHotlistEntry plateListEntry);

        /// <summary>
        /// Deletes a manual hotlist entry.
        /// </summary>
        /// <param name="manualHotlistEntry">The entry to delete.</param>
        void DeleteManualHotlistEntry(ManualHotlistEntry manualHotlistEntry);

        /// <summary>
        /// Rejects a violation.
        /// </summary>
        /// <param name="initialVehicle">The initial vehicle.</param>
        /// <param name="currentVehicle">The current vehicle.</param>
        void RejectViolation(Vehicle initialVehicle, Vehicle currentVehicle);

        /// <summary>
        /// Gets the identifiers of the vehicles due at the given time.
        /// </summary>
        /// <param name="timestamp">The timestamp.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>The identifiers of the due vehicles.</returns>
        List<Guid> GetDueVehicles(DateTime timestamp, CancellationToken ct);

        /// <summary>
        /// Gets the first vehicle matching the read.
        /// </summary>
        /// <param name="read">The read.</param>
        /// <returns>The first matching vehicle.</returns>
        Vehicle GetFirstMatchingVehicle(Vehicle read);

        /// <summary>
        /// Gets the last seen vehicle matching the read.
        /// </summary>
        /// <param name="read">The read.</param>
        /// <returns>The last seen vehicle.</returns>
        Vehicle GetLastSeenVehicle(Vehicle read);

        /// <summary>
        /// Removes a read.
        /// </summary>
        /// <param name="readId">The read identifier.</param>
        void RemoveRead(Guid readId);

        /// <summary>
        /// Checks for overtime after a vehicle was edited.
        /// </summary>
        /// <param name="vehicle">The vehicle.</param>
        /// <param name="hitRecord">The hit record.</param>
        void CheckForOvertimeAfterEdit(Vehicle vehicle, HitRecord hitRecord);
    }
}
