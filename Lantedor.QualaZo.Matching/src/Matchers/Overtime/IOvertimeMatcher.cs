using System;
using System.Collections.Generic;
using System.Threading;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.Matcher.Entities;

namespace Lantedor.QualaZo.Matching.Matchers.Overtime
{
    /// <summary>
    /// Tracks reads over time to raise overtime hits and due vehicles per zone.
    /// </summary>
    public interface IOvertimeMatcher
    {
        /// <summary>
        /// Adds a new read and matches it against known vehicle.
        /// </summary>
        /// <param name="read">The new read to add to the matching reads.</param>
        OvertimeHit AddRead(Vehicle read);

        /// <summary>
        /// Finds the overtime hit associated a read.
        /// </summary>
        /// <param name="readId">The id of the read to find.</param>
        OvertimeHit FindOvertimeHit(Guid readId);

        /// <summary>
        /// Reject a violation for a given vehicle.
        /// </summary>
        /// <param name="initialVehicle">The vehicle that obtain the violation with no dismissal.</param>
        /// <param name="currentVehicle">The vehicle updated with the dismissal of the violation.</param>
        void RejectViolation(Vehicle initialVehicle, Vehicle currentVehicle);

        /// <summary>
        /// Gets a read that matches the specified read within timeframe.
        /// </summary>
        /// <param name="read">The read to find a match for.</param>
        Vehicle GetFirstMatchingRead(Vehicle read);

        /// <summary>
        /// Gets the last seen read.
        /// </summary>
        /// <param name="read">The vehicle read.</param>
        /// <returns>The last read occurrence.</returns>
        Vehicle GetLastSeenRead(Vehicle read);

        /// <summary>
        /// Gets the vehicles that are overtimed for the current time according to the zone occurrence rules.
        /// </summary>
        /// <param name="timestamp">The evaluation timestamp.</param>
        /// <param name="zoneGuid">The zone guid to evaluate.</param>
        /// <param name="ct">The cancellation token. </param>
        List<Guid> GetDueVehicles(DateTime timestamp, Guid zoneGuid, CancellationToken ct);

        /// <summary>
        /// Removes a read by id from those tracked for overtime matching.
        /// </summary>
        void RemoveRead(Guid readId);

        /// <summary>
        /// Sets matching settings for the matching engine.
        /// </summary>
        /// <param name="ocr">The OCR to use when matching plate numbers.</param>
        /// <param name="perLength">Define in which way we match plate numbers for each strings of a given length.</param>
        /// <param name="necessaryCommonLength">
        /// The length necessary to be common between two (contiguous or not) groups of characters, in order to
        /// match them.
        /// </param>
        /// <param name="necessaryContiguousLength">
        /// The length necessary for matching two strings of characters that occur at the
        /// same place on the two strings.
        /// </param>
        void SetMatcherSettings(string[] ocr, IFuzzyMatchingSettings[] perLength, int necessaryCommonLength, int necessaryContiguousLength);

        /// <summary>
        /// Load local reads for centralized overtime
        /// </summary>
        /// <param name="hoursToPersistReads">how long reads are persisted</param>
        /// <param name="checkIfReadExists">should we bypass searching for duplications</param>
        void LoadReads(int hoursToPersistReads, bool checkIfReadExists);

        /// <summary>
        /// Loads persisted reads limited to the named long-term overtime zone, kept for the given
        /// number of hours.
        /// </summary>
        void LoadReadsFromLongTermZone(int hoursToPersistReads, string longTermOvertimeZoneName);

        /// <summary>
        /// Stores a read for later matching without checking it against known reads, so no hit is
        /// produced.
        /// </summary>
        void AddReadWithoutMatching(Vehicle read);
    }
}
