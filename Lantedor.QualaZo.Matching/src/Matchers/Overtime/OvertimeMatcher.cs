using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.Matcher.Entities;
using FilterLogger=Lantedor.QualaZo.Common.Diagnostics.Logger;

namespace Lantedor.QualaZo.Matching.Matchers.Overtime
{
    /// <summary>
    /// Matcher for overtime scenario
    /// </summary>
    internal class OvertimeMatcher : IOvertimeMatcher
    {
        #region Fields

        /// <summary>
        /// Holds light copies of reads sorted by ascending timestamp. Every access takes
        /// m_overtimeReadsSyncRoot.
        /// </summary>
        private readonly List<Vehicle> m_overtimeReads = new List<Vehicle>();
        private readonly object m_overtimeReadsSyncRoot = new object();

        // Database provider
        private readonly IDatabaseProvider m_databaseProvider;

        // Matching Options
        private readonly bool m_isTimeLimitPermittedParkingEnabled;
        private readonly TimeSpan m_overtimePersistance;
        private readonly IOvertimeRule m_overtimeRule;
        private readonly bool m_useTireImaging;
        private readonly VehicleComparer m_vehicleComparer;
        private readonly IZoneManager m_zoneManager;

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the number of reads
        /// </summary>
        public int ReadsCount
        {
            get
            {
                lock (m_overtimeReadsSyncRoot)
                {
                    return m_overtimeReads.Count;
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OvertimeMatcher"/> class.
        /// </summary>
        /// <param name="zoneManager">zone data to work for each engine/lane</param>
        /// <param name="databaseProvider">database source</param>
        /// <param name="matchingOptions"></param>
        /// <exception cref="NullReferenceException">
        /// If the zone manager, database provider or matching options is null.
        /// </exception>
        public OvertimeMatcher(IZoneManager zoneManager,
            IDatabaseProvider databaseProvider, MatchingOptions matchingOptions)
        {
            if (zoneManager == null)
                throw new NullReferenceException("zoneManager");
            if (databaseProvider == null)
                throw new NullReferenceException("databaseProvider");
            if (matchingOptions == null)
                throw new NullReferenceException("matchingOptions");

            m_isTimeLimitPermittedParkingEnabled = matchingOptions.IsTimeLimitPermittedParkingEnabled;

            m_zoneManager = zoneManager;
            m_databaseProvider = databaseProvider;
            m_useTireImaging = matchingOptions.TireImagingEnabled;
            m_overtimePersistance = matchingOptions.OvertimePersistence;
            // The due-read delay and the same-position radius are fixed at construction.
            m_overtimeRule = new OvertimeRule(m_zoneManager, matchingOptions.MinutesToDueReads);
            m_vehicleComparer = new VehicleComparer(m_zoneManager, matchingOptions.SamePositionRadius);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Add new read if it is valid
        /// </summary>
        /// <param name="read">the new read processing</param>
        /// <returns>the hits association or null if the hits is invalid</returns>
        public OvertimeHit AddRead(Vehicle read)
        {
            lock (m_overtimeReadsSyncRoot)
            {
                if (read == null)
                {
                    FilterLogger.Matching.TraceEvent(TraceEventType.Warning, 0, "The specified read is null. The read will be ignored.");
                    return null;
                }

                // Old reads are removed and the list is re-sorted before the search, so the new
                // read's index reflects its timestamp.
                var lightRead = AddRead(read, replaceExisting: true);
                return FindOvertimeHit(lightRead.VehicleId);
            }
        }

        /// <summary>
        /// Adds the read to the reads list without scanning for overtime reads.
        /// </summary>
        /// <param name="read">The read to add</param>
        public void AddReadWithoutMatching(Vehicle read)
        {
            Guard.ArgumentNotNull(read, "read");
            
            var retentionDateTime = DateTime.Now - m_overtimePersistance;
            // Reads older than the persistence window are dropped unless their zone is long-term
            // overtime, which keeps its reads regardless of age.
            bool oldRead = m_overtimePersistance != default(TimeSpan) && (read.TimeStamp < retentionDateTime) && !m_zoneManager.GetZone(read.ZoneGuid).IsLongTermOvertime;

            if (oldRead)
            {
                Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, "Removing reads older than {0} in the overtime matcher.", retentionDateTime);
            }
            else
            {
                lock (m_overtimeReadsSyncRoot)
                {
                    AddRead(read, replaceExisting: false);
                }
            }
        }

        /// <summary>
        /// Find the hit association from new read passed
        /// </summary>
        /// <param name="readId">the new read processing</param>
        /// <returns>the hit correct or null if doesn't exist</returns>
        public OvertimeHit FindOvertimeHit(Guid readId)
        {
            lock (m_overtimeReadsSyncRoot)
            {
                // Get the light version of the object we are trying to find a hit for.
                var lightReadEntry = GetLightRead(readId);

                if (lightReadEntry == null)
                {
                    // This method can be called on a read that was only added in a separate list.
                    FilterLogger.Matching.TraceEvent(TraceEventType.Warning, 0,
                        "The specified read {0} has not been found in the matcher. No overtime read will be raised.",
                        readId);
                    return null;
                }

                // Find the index of the current light read.
                int lightReadIndex = GetLightReadIndex(readId);

                // The index of the light read MUST match the count of the list minus 1.
                // If it doesn't, the read was edited and has to be detected again.
                bool readIndexMatch = m_overtimeReads.Count == lightReadIndex + 1;

                if (!readIndexMatch)
                {
                    FilterLogger.Matching.TraceEvent(TraceEventType.Information, 0,
                        "The read {0} with plate {1} may have been edited: a rematch with the more recent reads will be performed first.",
                        lightReadEntry.VehicleId, lightReadEntry.PlateNumber);

                    // This read has been edited, look for matches with polygons over lines.
                    var rematch = RematchOvertime(lightReadEntry);
                    if (rematch != null)
                    {
                        FilterLogger.Matching.TraceEvent(TraceEventType.Information, 0,
                            "The edited read {0} with plate {1} has been matched with read {2} with plate {3}.",
                            lightReadEntry.VehicleId, lightReadEntry.PlateNumber,
                            rematch.InitialRead.VehicleId, rematch.InitialRead.PlateNumber);

                        return rematch;
                    }

                    // No match found, let's try with the old reads first.
                    FilterLogger.Matching.TraceEvent(TraceEventType.Information, 0,
                        "The edited read {0} with plate {1} has not been matched with a more recent read. Trying out with older reads.",
                        lightReadEntry.VehicleId, lightReadEntry.PlateNumber);
                }

                // Normal match.
                return PrivateFindOvertimeHit(lightReadEntry, lightReadIndex);
            }
        }

        /// <summary>
        /// Gets the due vehicles (timers expired) at the specified timestamp in the specified zone. Note that the most recent read is returned
        /// in case more than one LPR is located in the same zone.
        /// </summary>
        /// <param name="timestamp">The timestamp to check for due vehicles (based on the current time)</param>
        /// <param name="zoneGuid">The unique identifier of the zone to check in</param>
        /// <param name="ct">Cancellation token to allow cancellation of time-consuming matches</param>
        /// <returns>The list of due vehicles</returns>
        public List<Guid> GetDueVehicles(DateTime timestamp, Guid zoneGuid, CancellationToken ct)
        {
            lock (m_overtimeReadsSyncRoot)
            {
                // With no reads there is nothing to group. The else branch below also reads the
                // first element of the list.
                if (m_overtimeReads.Count == 0)
                {
                    return new List<Guid>();
                }
            }

            ct.ThrowIfCancellationRequested();

            List<Vehicle> sortedDueVehicles;
            if (zoneGuid != Guid.Empty)
            {
                IEnumerable<Vehicle> overtimeReadsArray;
                lock (m_overtimeReadsSyncRoot)
                {
                    overtimeReadsArray = m_overtimeReads.Where(read => IsContainedInZone(read, zoneGuid)).ToList();
                }
                ct.ThrowIfCancellationRequested();

                sortedDueVehicles = GetDueVehicles(timestamp, overtimeReadsArray.ToList(), ct);
                sortedDueVehicles.Reverse();
            }
            else
            {
                // Tire imaging => Get overtime zone in polygons
                // Normal imaging => Get overtime zone in polygons over lines
                IEnumerable<IGrouping<Guid, Vehicle>> overtimeReadsGroupedByPolygonGuid;
                lock (m_overtimeReadsSyncRoot)
                {
                    // Whether to group by polygon or by zone is decided from the first read only,
                    // and every read is grouped the same way.
                    overtimeReadsGroupedByPolygonGuid = m_overtimeReads.Count > 0 && m_overtimeReads[0].PolygonGuid != Guid.Empty
                        ? m_overtimeReads.GroupBy(read => read.PolygonGuid).ToList()
                        : m_overtimeReads.GroupBy(read => read.ZoneGuid).ToList();
                }

                var dueVehiclesForAllZone = new List<Vehicle>();
                ct.ThrowIfCancellationRequested();

                var parallelOptions = new ParallelOptions
                {
                    CancellationToken = ct,
                    MaxDegreeOfParallelism = Environment.ProcessorCount == 1 ? 1 : Environment.ProcessorCount - 1
                };

                Parallel.ForEach(overtimeReadsGroupedByPolygonGuid, parallelOptions, zoneGroup =>
                {
                    var dueVehicles = GetDueVehicles(timestamp, zoneGroup.ToList(), parallelOptions.CancellationToken);
                    // Parallel workers append to the shared result, so the lock serialises
                    // AddRange.
                    lock (dueVehiclesForAllZone)
                    {
                        dueVehiclesForAllZone.AddRange(dueVehicles);
                    }
                });
                // The groups finish in any order, so the merged result is sorted with the newest
                // read first.
                sortedDueVehicles = dueVehiclesForAllZone.OrderByDescending(vehicle => vehicle.TimeStamp).ToList();
            }

            ct.ThrowIfCancellationRequested();

            return sortedDueVehicles.Select(vehicle => vehicle.VehicleId).ToList();
        }

        /// <summary>
        /// Returns the first matching read.
        /// </summary>
        /// <param name="read">The read to search a match for.</param>
        /// <returns>Either the first matching read or the read itself if not match found.</returns>
        public Vehicle GetFirstMatchingRead(Vehicle read)
        {
            lock (m_overtimeReadsSyncRoot)
            {
                if (read == null)
                {
                    return null;
                }

                foreach (var existingRead in m_overtimeReads)
                {
                    VehicleComparerResult result = m_vehicleComparer.Compare(existingRead, read);
                    if (result.SameVehicle)
                    {
                        // Comparing a read with its own instance is reported as the same vehicle;
                        // the argument is then returned as is.
                        return result.Details == VehicleComparerDetails.SameInstances
                            ? read // Same instance, no match, return the initial instance of the read.
                            : existingRead;
                    }
                }

                return read;
            }
        }

        /// <summary>
        /// Gets the original read in order to perform the evidence reuse.
        /// </summary>
        /// <param name="read">The read to find the matching read.</param>
        /// <returns>The original read if found.</returns>
        public Vehicle GetLastSeenRead(Vehicle read)
        {
            lock (m_overtimeReadsSyncRoot)
            {
                int readIndex = GetLightReadIndex(read.VehicleId);
                if (readIndex == -1)
                {
                    return null;
                }

                // Newer reads are scanned from the most recent down, stopping before the read
                // itself. Null is returned when the read is not in the list, and the argument
                // itself when no newer match exists.
                for (int i = m_overtimeReads.Count - 1; i > readIndex; i--)
                {
                    if (m_vehicleComparer.Compare(m_overtimeReads[i], read))
                    {
                        // The list holds light copies, so the full read is reloaded from the
                        // database.
                        return m_databaseProvider.ReadVehicle(m_overtimeReads[i].VehicleId);
                    }
                }

                return read;
            }
        }

        /// <summary>
        /// Loads the reads.
        /// </summary>
        /// <param name="hoursToPersistReads">The hours to load the reads.</param>
        /// <param name="checkIfReadExists">If true, check if this read already exist in the matching.</param>
        public void LoadReads(int hoursToPersistReads, bool checkIfReadExists)
        {
            lock (m_overtimeReadsSyncRoot)
            {
                var reads = m_databaseProvider.LoadLinkReads(hoursToPersistReads);

                if (reads == null)
                    return;

                foreach (var read in reads)
                {
                    if (checkIfReadExists)
                    {
                        if (!ContainsRead(read.VehicleId))
                        {
                            AddRead(read, sort: false, removeIfExists: true);
                        }
                    }
                    else
                    {
                        AddRead(read, sort: false, removeIfExists: true);
                    }
                }
                // Bulk loads add without sorting and sort once at the end instead of after every
                // read.
                Sort();
            }
        }

        /// <summary>
        /// Loads the reads.
        /// </summary>
        /// <param name="hoursToPersistReads">The hours to load the reads.</param>
        /// <param name="longTermOvertimeZoneName">Long Term Overtime zone to load the reads</param>
        public void LoadReadsFromLongTermZone(int hoursToPersistReads, string longTermOvertimeZoneName)
        {
            lock (m_overtimeReadsSyncRoot)
            {
                var reads = m_databaseProvider.LoadLongTermLinkReads(hoursToPersistReads, longTermOvertimeZoneName);
                if (reads == null)
                    return;

                foreach (var read in reads)
                {
                    AddRead(read, sort: false, removeIfExists: true);
                }
                Sort();
            }
        }

        /// <summary>
        /// Reject and set violation to 0
        /// </summary>
        /// <param name="initialVehicle">the initial light vehicle</param>
        /// <param name="currentVehicle">the current light vehicle</param>
        /// <exception cref="NullReferenceException">
        /// If the initialVehicle or currentVehicle is null.
        /// </exception>
        /// <exception cref="NotSupportedException">
        /// If the light initial read is not null and the light overtime read is null.
        /// </exception>
        public void RejectViolation(Vehicle initialVehicle, Vehicle currentVehicle)
        {
            lock (m_overtimeReadsSyncRoot)
            {
                if (initialVehicle == null)
                {
                    throw new NullReferenceException("initialVehicle");
                }

                if (currentVehicle == null)
                {
                    throw new NullReferenceException("currentVehicle");
                }

                Vehicle lightInitialVehicle = GetLightRead(initialVehicle.VehicleId);
                Vehicle lightOvertimeVehicle = GetLightRead(currentVehicle.VehicleId);

                if (lightInitialVehicle == null)
                {
                    Logger.Matching.TraceInformation("Light initial read not found. Vehicle ID:{0}, Plate:{1}", initialVehicle.VehicleId, initialVehicle.PlateNumber);
                }
                if (lightOvertimeVehicle == null)
                {
                    Logger.Matching.TraceInformation("Light overtime read not found. Vehicle ID:{0}, Plate:{1}", currentVehicle.VehicleId, currentVehicle.PlateNumber);
                }

                // A known initial read with an unknown overtime read is rejected with an exception
                // before anything changes.
                if (lightInitialVehicle != null && lightOvertimeVehicle == null)
                {
                    throw new NotSupportedException("Overtime violation rejection: The light overtime read must be not null if the light initial read is not null");
                }
                
                // When the initial read is not in the list, only the passed instances are reset
                // and the matcher's list is left unchanged.
                if (lightInitialVehicle == null)
                {
                    Logger.Matching.TraceInformation("Overtime violation rejection: light initial read or light overtime read not found. Set the number of violation to 0 for inital and overtime read");

                    initialVehicle.NumberOfViolation = 0;
                    currentVehicle.NumberOfViolation = 0;
                    return;
                }

                // Remove the light overtime read for the matcher
                if (lightInitialVehicle.NumberOfViolation > 0)
                {
                    lightInitialVehicle.NumberOfViolation--;
                }

                lightOvertimeVehicle.NumberOfViolation = 0;

                // The caller's instances are given the matcher's counts so both sides agree.
                initialVehicle.NumberOfViolation = lightInitialVehicle.NumberOfViolation;
                currentVehicle.NumberOfViolation = lightOvertimeVehicle.NumberOfViolation;
            }
        }

        /// <summary>
        /// Removes the matching read instance.
        /// </summary>
        /// <param name="readId">The read identifier.</param>
        public void RemoveRead(Guid readId)
        {
            lock (m_overtimeReadsSyncRoot)
            {
                m_overtimeReads.RemoveAll(t => t.VehicleId == readId);
            }
        }

        /// <summary>
        /// Sets the matcher settings.
        /// </summary>
        /// <param name="ocr">The supported OCR equivalences.</param>
        /// <param name="perLength">The per length fuzzy matching settings.</param>
        /// <param name="necessaryCommonLength">The necessary common length.</param>
        /// <param name="necessaryContiguousLength">The necessary contiguous length.</param>
        public void SetMatcherSettings(string[] ocr, IFuzzyMatchingSettings[] perLength, int necessaryCommonLength, int necessaryContiguousLength)
        {
            m_vehicleComparer.SetMatcherSettings(ocr, perLength, necessaryCommonLength, necessaryContiguousLength);
        }

        /// <summary>
        /// Determines whether the specified read is contained in the zone.
        /// </summary>
        /// <param name="read">The read to check for</param>
        /// <param name="zoneGuid">The unique identifier to check against</param>
        /// <returns>True if the read's polygon (or zone when it has no polygon) is that zone, false otherwise.</returns>
        private static bool IsContainedInZone(Vehicle read, Guid zoneGuid)
        {
            // A read's polygon takes precedence over its zone when it has one.
            Guid trueZoneGuid = read.PolygonGuid == Guid.Empty ? read.ZoneGuid : read.PolygonGuid;
            return trueZoneGuid == zoneGuid;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Adds the specified Vehicle to the internal list. Old reads are removed first. The list will be sorted after the operation.
        /// </summary>
        /// <param name="read">The Vehicle to add</param>
        /// <param name="replaceExisting">if true, a read with the same read id already in the list is replaced by the new one; otherwise it is kept and the new one is not added</param>
        /// <returns> The added light read.</returns>
        private Vehicle AddRead(Vehicle read, bool replaceExisting)
        {
            RemoveOldReads();

            Logger.Matching.TraceEvent(TraceEventType.Verbose, 0,
                "Adding new read {0} with plate {1} in the overtime matcher.", read.VehicleId, read.PlateNumber);

            return AddRead(read, sort: true, removeIfExists: replaceExisting);
        }

        private Vehicle AddRead(Vehicle read, bool sort, bool removeIfExists)
        {
            // Create a new read only containing the necessary for the matching.
            Vehicle lightRead = new Vehicle(read)
            {
                VehicleId = read.VehicleId,
                ContextImage = null,
                LprImage = null,
                OverviewOrTireImage = null
            };

            lock (m_overtimeReadsSyncRoot)
            {
                // Finding index of the light read.
                int existingIndex = GetLightReadIndex(lightRead.VehicleId);
                if (existingIndex != -1)
                {
                    if (!removeIfExists)
                    {
                        return lightRead;
                    }
                    RemoveRead(lightRead.VehicleId);
                }

                Logger.Matching.TraceEvent(TraceEventType.Verbose, 0,
                    "Add read to internal overtime matcher list: read {0} with plate {1}.", lightRead.VehicleId, lightRead.PlateNumber);

                m_overtimeReads.Add(lightRead);

                if (sort)
                {
                    Sort();
                }
            }

            return lightRead;
        }

        private bool ContainsRead(Guid readId)
        {
            lock (m_overtimeReadsSyncRoot)
            {
                foreach (var read in m_overtimeReads)
                {
                    if (read.VehicleId == readId)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets the due vehicles amongst the specified reads. Note that multiple reads may have the same license plate number: we only return the most recent one.
        /// </summary>
        /// <param name="timestamp">The timestamp to check against (usually current time)</param>
        /// <param name="reads">The reads to check</param>
        /// <param name="ct">Cancellation token used to abort the matching process</param>
        /// <returns>All the due vehicles</returns>
        private List<Vehicle> GetDueVehicles(DateTime timestamp, List<Vehicle> reads, CancellationToken ct)
        {
            var dueReads = new List<Vehicle>();

            var handledPlates = new List<Guid>();

            // First create a subset containing all the due vehicles.
            foreach (Vehicle read in reads)
            {
                ct.ThrowIfCancellationRequested();

                // handledPlates holds vehicle ids. Every read matched as the same vehicle is
                // marked below, so each vehicle is evaluated once per call.
                if (handledPlates.Contains(read.VehicleId) || read.ZoneGuid == Guid.Empty)
                {
                    continue; // Read already handled.
                }

                Zone readZone = m_zoneManager.GetZone(read.ZoneGuid);

                DateTime? retentionTimestamp;
                try
                {
                    // A zone that throws while computing its cycle start is skipped for that read
                    // rather than ending the whole scan.
                    retentionTimestamp = readZone.GetOvertimeCycleStart(timestamp);
                }
                catch (InvalidOperationException)
                {
                    continue; // Read caused an error when retreiving the retention timestamp.
                }

                if (retentionTimestamp == null)
                {
                    continue; // Ignoring the read, not a single retention time set (could have been added as reactive only).
                }

                var matchingReads = GetReadsAtSameEnforcementZone(read, reads);

                foreach (Vehicle matchingRead in matchingReads)
                {
                    if (!handledPlates.Contains(matchingRead.VehicleId))
                    {
                        handledPlates.Add(matchingRead.VehicleId);
                    }
                }

                // Only reads taken at or after the start of the current overtime cycle count
                // toward a due vehicle.
                var reactiveReads = matchingReads.Where(r => r.TimeStamp >= retentionTimestamp.Value).Select(r => r).ToList();

                // Necessary to take reads that are reactive ONLY (with no proactive). Once we identify a reactive as not due, we need
                // to go back in time and identify a reactive read that is due.
                Vehicle reactiveRead = reactiveReads.LastOrDefault(cv => cv.VehicleId != read.VehicleId /*Exclude the read itself.*/ && cv.NumberOfViolation > 0);
                if (reactiveRead == null)
                {
                    if (!reactiveReads.Any())
                    {
                        continue;
                    }
                    // Without such a read, the oldest read in the cycle is used as the starting
                    // point of the timer.
                    reactiveRead = reactiveReads[0];
                }

                dueReads.Add(reactiveRead);
            }

            // The overtime rule makes the final selection of which candidates are due at the
            // timestamp.
            return m_overtimeRule.SelectDueVehicles(timestamp, dueReads);
        }

        /// <summary>
        /// Gets the light read with the specified unique identifier.
        /// </summary>
        /// <param name="readId">The unique identifier of the read to retrieve.</param>
        /// <returns>The read instance if found, otherwise null.</returns>
        private Vehicle GetLightRead(Guid readId)
        {
            lock (m_overtimeReadsSyncRoot)
            {
                foreach (var read in m_overtimeReads)
                {
                    if (read.VehicleId == readId)
                        return read;
                }

                return null;
            }
        }

        private int GetLightReadIndex(Guid readId)
        {
            lock (m_overtimeReadsSyncRoot)
            {
                for (int i = 0; i < m_overtimeReads.Count; i++)
                {
                    if (m_overtimeReads[i].VehicleId == readId)
                        return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Gets the most recent violation read associated with the specified link read.
        /// </summary>
        /// <param name="read">The comparable read for which to find a matching reconcile read that has a lower timestamp.</param>
        /// <param name="skip">How many previous reads the match must skip.</param>
        /// <returns>The found read, otherwise null.</returns>
        private Vehicle GetMostRecentViolation(Vehicle read, int skip = 0)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                int plateNumbersMismatches = 0, locationMismatches = 0, sameReads = 0;
                sb.AppendLine(
                    $"Looking for the last violation of read {read.VehicleId} with plate '{read.PlateNumber}, skip = {skip}'.");
                // The search walks from the newest read backward, so the first qualifying read is
                // the most recent one.
                for (int i = m_overtimeReads.Count - 1; i >= 0; i--)
                {
                    Vehicle otherRead = m_overtimeReads[i];
                    VehicleComparerResult perspective;
                    switch ((perspective = m_vehicleComparer.Compare(otherRead, read)).Details)
                    {
                        case VehicleComparerDetails.SamePlateNumbersAndLocations:
                            // Reads without a violation are passed over; only reads that have
                            // already been cited are counted.
                            if (otherRead.NumberOfViolation <= 0)
                                break;
                            if (skip > 0)
                            {
                                skip--;
                                // Each violation skipped here lowers skip by one; skip = 1 returns
                                // the second most recent violation.
                                continue; // Skip this previous violations.
                            }
                            sb.AppendLine(
                                $"Most recent violation found for read {otherRead.VehicleId} with plate '{otherRead.PlateNumber}' has been found at {otherRead.TimeStamp:HH:mm:ss.ffff}.");
                            return otherRead;
                        case VehicleComparerDetails.SameInstances:
                            sb.AppendLine(
                                $"Read {otherRead.VehicleId} with plate '{otherRead.PlateNumber}' shares the same id as the one being searched for (itself).");
                            sameReads++;
                            break;
                        case VehicleComparerDetails.DifferentPlateNumbers:
                            sb.AppendLine(
                                $"Read {otherRead.VehicleId} with plate '{otherRead.PlateNumber}' has a different plate number.");
                            plateNumbersMismatches++;
                            break;
                        case VehicleComparerDetails.DifferentLocations:
                            locationMismatches++;
                            sb.AppendLine(
                                $"Read {otherRead.VehicleId} with plate '{otherRead.PlateNumber}' is in a different zone or moved within the same zone ({otherRead.ZoneGuid}). {perspective.ExtraDetails}");
                            break;
                    }
                }

                sb.AppendLine(
                    $"No last violation found for read {read.PlateNumber}. Different plate: {plateNumbersMismatches}, Different location: {locationMismatches}, Same read: {sameReads}.");
            }
            finally
            {
                Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, sb.ToString());
            }

            return null;
        }

        /// <summary>
        /// Gets all reads for this license plate that can be matched against the specified simple read.
        /// </summary>
        /// <param name="read">The read to which to compare all the other reads.</param>
        /// <param name="otherReads">The other reads in which to search for.</param>
        /// <returns>All the matching reads.</returns>
        private List<Vehicle> GetReadsAtSameEnforcementZone(Vehicle read, IEnumerable<Vehicle> otherReads)
        {
            var readsList = new List<Vehicle>();

            foreach (var otherRead in otherReads)
            {
                if (m_vehicleComparer.Compare(otherRead, read))
                {
                    readsList.Add(otherRead);
                }
            }

            return readsList;
        }

        /// <summary>
        /// Step 1 in finding an overtime violation: we must find the same vehicle more recent than the current light read.
        /// </summary>
        /// <param name="newRead">The read to compare the similar reads against.</param>
        /// <returns>All the similar reads.</returns>
        private ICollection<Vehicle> GetSimilarReads(Vehicle newRead)
        {
            var similarReads = new List<Vehicle>();

            // Start after the last read to speed up the performance dramatically.
            int firstNewerReadIndex = GetLightReadIndex(newRead.VehicleId) + 1;

            for (int i = firstNewerReadIndex; i < m_overtimeReads.Count; i++)
            {
                var testRead = m_overtimeReads[i];
                if (m_vehicleComparer.Compare(testRead, newRead))
                {
                    similarReads.Add(testRead);
                }
            }

            return similarReads;
        }

        private bool IsLongTermOvertime(Vehicle vehicle)
        {
            if (vehicle == null)
            {
                return false;
            }

            if (m_zoneManager.Zones == null)
            {
                return false;
            }

            // A missing zone list or an unknown zone counts as not long-term, so such reads may be
            // expired.
            Zone zone = m_zoneManager.Zones.FirstOrDefault(z => z.UniqueId == vehicle.ZoneGuid);
            if (zone == null)
            {
                return false;
            }
            return zone.IsLongTermOvertime;
        }

        /// <summary>
        /// Limited permit is hit if limited permitted feature is enabled and firstRead and secondRead have the same permit ID
        /// and both reads have the time limited permitted parking read type.
        /// </summary>
        private bool IsTimeLimitedPermitHit(Vehicle firstRead, Vehicle secondRead)
        {
            // All four conditions must hold: the feature is enabled, both reads carry the
            // time-limited permitted parking flag, and their permit ids are equal.
            return m_isTimeLimitPermittedParkingEnabled
                   && firstRead.ReadType.HasFlag(ReadType.TimeLimitedPermittedParking)
                   && secondRead.ReadType.HasFlag(ReadType.TimeLimitedPermittedParking) 
                   && firstRead.PermitGuid == secondRead.PermitGuid;
        }

        /// <summary>
        /// Finds an overtime read matching the specified parameters.
        /// </summary>
        /// <param name="lightRead">The read to base the search</param>
        /// <param name="lightReadIndex">The index of the light read up to which to search.</param>
        /// <returns>The hit if found, otherwise null</returns>
        /// <remarks>Must be called within a lock</remarks>
        private OvertimeHit PrivateFindOvertimeHit(Vehicle lightRead, int lightReadIndex)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                var indexOfRecentReadWithHit = lightReadIndex;

                Vehicle mostRecentViolationRead = GetMostRecentViolation(lightRead);
                // The second most recent violation is compared with the most recent one below.
                // When both have the same violation count, an earlier read that already carries a
                // violation may still serve as the initial read.
                Vehicle secondViolationRead = GetMostRecentViolation(lightRead, skip: 1);

                int firstNumberOfViolation = mostRecentViolationRead != null ? mostRecentViolationRead.NumberOfViolation : 0;
                // Index 0 when there is no earlier violation, so the loop below scans from the
                // start of the list.
                int mostRecentViolationIndex = mostRecentViolationRead != null ? GetLightReadIndex(mostRecentViolationRead.VehicleId) : 0;

                var plateMismatches = 0;
                var detailMismatches = 0;

                sb.AppendLine(
                    $"Searching the last match for read {lightRead.VehicleId} with plate {lightRead.PlateNumber}.");

                // Only reads between the most recent violation of this vehicle and the read itself
                // are searched, with the read's own index excluded. A vehicle that was already
                // cited therefore starts a new count from that citing read. With no earlier
                // violation the search starts at index 0.
                for (var i = mostRecentViolationIndex; i < indexOfRecentReadWithHit; i++)
                {
                    var otherRead = m_overtimeReads[i];

                    var visionReadsMatcherResult = m_vehicleComparer.Compare(otherRead, lightRead);
                    // A read counts as a candidate initial read only if it is the same vehicle at
                    // the same spot and one of these holds: it has no violation yet, there is no
                    // second violation, or the last two violations have equal counts.
                    if (visionReadsMatcherResult.SameVehicle &&
                        (otherRead.NumberOfViolation <= 0 || secondViolationRead == null ||
                         secondViolationRead.NumberOfViolation == mostRecentViolationRead?.NumberOfViolation))
                    {
                        // Same plate and location...the other vehicle must be valid.
                    }
                    else
                    {
                        switch (visionReadsMatcherResult.Details)
                        {
                            case VehicleComparerDetails.DifferentPlateNumbers:
                                sb.AppendLine(
                                    $"Read {otherRead.VehicleId} with plate {otherRead.PlateNumber} is considered different from {lightRead.PlateNumber}.");
                                plateMismatches++;
                                break;
                            case VehicleComparerDetails.DifferentLocations:
                                sb.AppendLine(
                                    $"Read {otherRead.VehicleId} with plate {otherRead.PlateNumber} has been considered residing in a different zone from {lightRead.PlateNumber}.");
                                detailMismatches++;
                                continue;
                        }

                        continue;
                    }

                    // The rule receives the current violation count, so a vehicle that was already
                    // cited is tested against its next allowed period.
                    bool isReactiveOvertime = m_overtimeRule.IsOvertime(otherRead, lightRead.TimeStamp, (uint) firstNumberOfViolation);
                    if (isReactiveOvertime == false)
                    {
                        continue;
                    }
                    // Both reads take the next count; for example, an earlier count of 2 gives 3
                    // to the initial read and to the new read.
                    var numberOfViolation = firstNumberOfViolation + 1;
                    // The light copies in the list are updated as well as the database copy, so
                    // later searches find this pair as the most recent violation.
                    lightRead.NumberOfViolation = otherRead.NumberOfViolation = numberOfViolation;
                    // The whole read, with images, is loaded only when tire imaging is off.
                    var readWithImages = m_databaseProvider.ReadVehicle(otherRead.VehicleId, !m_useTireImaging);
                    readWithImages.NumberOfViolation = lightRead.NumberOfViolation = numberOfViolation;
                    sb.AppendLine(
                        $"Last match found: read {readWithImages.VehicleId} with plate {readWithImages.PlateNumber}");

                    var zone = m_zoneManager.GetZone(lightRead.ZoneGuid);

                    return new OvertimeHit(
                        readWithImages,
                        lightRead,
                        zone.ColorArgb,
                        IsTimeLimitedPermitHit(readWithImages, lightRead));
                }

                sb.AppendLine(
                    $"No last match found. Different plates: {plateMismatches}, Different zones {detailMismatches}.");
                return null;
            }
            catch (Exception ex)
            {
                sb.AppendLine(
                    $"An error occurred while trying to check overtime violations for read {lightRead.VehicleId} with plate {lightRead.PlateNumber}: {ex.Message}.");
            }
            finally
            {
                Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, sb.ToString());
            }
            return null;
        }

        /// <summary>
        /// Rematch method to handle edits. If a read has been edited, then we might have an issue where the read has the same coordinates as
        /// a more recent read (likely a polygon over a line). The more recent similar reads are matched again instead of going with normal
        /// matching.
        /// </summary>
        /// <remarks>Must be called within a lock</remarks>
        private OvertimeHit RematchOvertime(Vehicle editedRead)
        {
            var similarReads = GetSimilarReads(editedRead);

            // An edited read whose newer similar reads already carry a violation raises no hit at
            // all.
            if (similarReads.Any(sr => sr.NumberOfViolation > 0))
            {
                // Limitation. We assume that the read being edited has not already produced a hit. No hit is generated.
                Logger.Matching.TraceEvent(TraceEventType.Warning, 0,
                    "Limitation: the edited read has already generated a hit. No overtime hit will be raised. Read {0} with plate {1}.",
                    editedRead.VehicleId, editedRead.PlateNumber);
                return null;
            }

            // Newer similar reads are tried in list order, that is, oldest first. The first hit
            // found is returned.
            foreach (var otherRead in similarReads)
            {
                int lightReadIndex = GetLightReadIndex(otherRead.VehicleId);

                var hit = PrivateFindOvertimeHit(otherRead, lightReadIndex);

                if (hit != null)
                {
                    return hit;
                }
            }

            return null;
        }

        private void RemoveOldReads()
        {
            // A zero persistence means reads are never expired by age.
            if (m_overtimePersistance == default(TimeSpan))
            {
                return; // Forever.
            }

            var retentionDateTime = DateTime.Now - m_overtimePersistance;
            Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, "Removing reads older than {0} in the overtime matcher.", retentionDateTime);

            lock (m_overtimeReadsSyncRoot)
            {
                // This matches the age test in AddReadWithoutMatching, so reads in long-term
                // overtime zones are kept.
                m_overtimeReads.RemoveAll(v => v.TimeStamp < retentionDateTime && !IsLongTermOvertime(v));
            }
        }

        /// <summary>
        /// Sorts the internal list by timestamp so we don't have to perform the sorting for every match when processing overtime reads.
        /// </summary>
        private void Sort()
        {
            lock (m_overtimeReadsSyncRoot)
            {
                // List.Sort is not stable, so reads with equal timestamps may change their
                // relative order.
                m_overtimeReads.Sort((x, y) => x.TimeStamp.CompareTo(y.TimeStamp));
            }
        }

        #endregion
    }
}
