/*
 * Detects shared-permit hits: other vehicle reads tied to the same permit ID within
 * ViolationInterval before now. Process first merges matched plates that have the same number and
 * state. For each effective plate with a PermitID attribute, it gets candidate read ids from the
 * database, drops reads that look like the same vehicle, and turns what remains into a
 * SharedPermitHit with extra attributes on the plate. After the loop, one checked plate is chosen
 * and its attributes are applied to the read, which is then saved. ViolationInterval is static and
 * shared by all instances.
 */
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Matching.Enumerations;
using Lantedor.QualaZo.Matching.Services;
using Lantedor.Matcher.Strategies.Simple;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Lantedor.QualaZo.Matching.Matchers
{
    /// <summary>
    /// Apply logic related to shared permit hit matcher.  
    /// </summary>
    internal sealed class SharedPermitHitMatchingHandler
    {
        private readonly IDatabaseProvider m_databaseProvider;
        /// <summary>
        /// The fixed version identity under which ExcludeSimilarReads builds its temporary matcher
        /// and adds records.
        /// </summary>
        private static readonly PlateListVersion PlateListVersion = new PlateListVersion(PlateListType.SharedPermitSearchList, Constants.SharedPermitSearchListGuid);
        
        /// <summary>
        /// The attribute key under which AddTransientAttribute stores the other plates found, as
        /// "plate,state" pairs joined by ';'.
        /// </summary>
        public const string HotlistSharedPermitKey = "hide_transient_sharedpermitreads";

        /// <summary>
        /// Gets or sets the time interval used to search undetected second vehicle.
        /// </summary>
        public static TimeSpan ViolationInterval { get; set; }

        /// <summary>
        /// Creates the handler with the database provider used to look up reads.
        /// </summary>
        public SharedPermitHitMatchingHandler(IDatabaseProvider databaseProvider)
        {
            m_databaseProvider = databaseProvider;
        }

        /// <summary>
        /// Process the hits from Matched Plates
        /// </summary>
        public IEnumerable<SharedPermitHit> Process(IEnumerable<MatchedPlate> matchedPlates, Vehicle read)
        {
            // Merging first means each number and state pair is checked once, with the categories
            // of its duplicates combined.
            var mergedMatchedPlates = MergeHitWithSameCategory(matchedPlates);
            return FindPermitSharingHit(mergedMatchedPlates, read);
        }

        private static IEnumerable<MatchedPlate> MergeHitWithSameCategory(IEnumerable<MatchedPlate> matchedPlates)
        {
            var uniquePlates = new List<MatchedPlate>();

            foreach (var matchedPlate in matchedPlates)
            {
                if (uniquePlates.Count <= 0)
                {
                    uniquePlates.Add(matchedPlate);
                    continue;
                }

                // Number and state are compared with exact, case-sensitive equality, and later
                // duplicates are merged into the first, keeping the input order: [ABC/QC cat1,
                // XYZ/QC, ABC/QC cat2] becomes [ABC/QC merged with cat2, XYZ/QC].
                var uniquePlate = uniquePlates.FirstOrDefault(mp => string.Equals(mp.PlateNumber, matchedPlate.PlateNumber) && string.Equals(mp.PlateState, matchedPlate.PlateState));
                if (uniquePlate == null)
                {
                    uniquePlates.Add(matchedPlate);
                }
                else
                {
                    uniquePlate.MergeCategory(matchedPlate);
                }
            }
            return uniquePlates;
        }

        private void AddTransientAttribute(List<Guid> readIds, MatchedPlate matchedPlate)
        {
            if (readIds != null && readIds.Count > 0)
            {
                var builder = new StringBuilder();

                for (int i = 0; i < readIds.Count; i++)
                {
                    var potentialHitVehicle = m_databaseProvider.ReadVehicle(readIds[i]);
                    // An empty or null state is written as "-". Reads ABC123/QC and XYZ9 with no
                    // state give "ABC123,QC;XYZ9,-", with no trailing ';'.
                    var state = string.IsNullOrEmpty(potentialHitVehicle.State) ? "-" : potentialHitVehicle.State;
                    if (i == readIds.Count - 1)
                    {
                        builder.AppendFormat("{0},{1}", potentialHitVehicle.PlateNumber, state);
                    }
                    else
                    {
                        builder.AppendFormat("{0},{1};", potentialHitVehicle.PlateNumber, state);
                    }
                }

                if (builder.Length > 0)
                {
                    matchedPlate.AddAttribute(new HotlistRecordAttribute(HotlistSharedPermitKey, builder.ToString()));
                }
            }
        }

        private MatchedPlate DetermineLinkedMatchedPlate(IList<MatchedPlate> matchedPlatesWithPermitId, IList<SharedPermitHit> sharedPermitHits, Vehicle read)
        {
            // Order of preference: a hit on the read's own plate, then any hit, then a checked
            // permit plate equal to the read's plate, then any checked permit plate, else null.
            var hitWithPlateSameAsRead = sharedPermitHits.FirstOrDefault(sph => sph.MatchedPlate.PlateNumber == read.PlateNumber);
            if (hitWithPlateSameAsRead != null) return hitWithPlateSameAsRead.MatchedPlate;

            if (sharedPermitHits.Any()) return sharedPermitHits[0].MatchedPlate;

            var permitPlateSameAsRead = matchedPlatesWithPermitId.FirstOrDefault(mp => mp.PlateNumber == read.PlateNumber);
            if (permitPlateSameAsRead != null) return permitPlateSameAsRead;

            if (matchedPlatesWithPermitId.Any()) return matchedPlatesWithPermitId[0];

            return null;
        }

        private List<Guid> ExcludeSimilarReads(MatchedPlate matchedPlate, Vehicle read, IEnumerable<Guid> potentialHitReadIds)
        {
            // A null candidate list gives null back, which the caller treats like an empty result.
            if (potentialHitReadIds == null) return null;

            // A temporary matcher seeded with the permit plate's record; records added below let
            // each kept read absorb later candidates that match it.
            var plateListMatcher = PlateListMatcherBuilder.New(PlateListVersion, false);
            plateListMatcher.AddPlateListRecord(PlateListVersion, matchedPlate.LegacyHotlistRecord);
            plateListMatcher.CloseMatcher();

            var records = new Dictionary<Guid, HotlistRecord>();

            foreach (var potentialHitReadId in potentialHitReadIds)
            {
                var potentialHitVehicle = m_databaseProvider.ReadVehicle(potentialHitReadId, false);
                if (potentialHitVehicle == null)
                    continue;

                // The first candidate with exactly the permit plate's number is kept under that
                // plate's own record. Later ones with that number go to the matcher, which already
                // holds that record.
                if (potentialHitVehicle.PlateNumber == matchedPlate.PlateNumber)
                {
                    if (records.Values.All(hr => hr.PlateNumber != matchedPlate.PlateNumber))
                    {
                        records.Add(potentialHitReadId, matchedPlate.LegacyHotlistRecord);
                        continue;
                    }
                }

                var matchedPlates = plateListMatcher.FindMatchedPlates(potentialHitVehicle.PlateNumber, potentialHitVehicle.State, ReadSourceType.LPR);

                // NullMatchedPlate first means no kept record matches this candidate, so it is
                // kept and its record is added. Candidates that match an existing record are left
                // out.
                if (matchedPlates[0] is NullMatchedPlate)
                {
                    var hotlistRecord = new HotlistRecord(potentialHitVehicle.PlateNumber, potentialHitVehicle.State, String.Empty, new HotlistRecordAttribute[0]);
                    records.Add(potentialHitReadId, hotlistRecord);

                    plateListMatcher.AddPlateListRecord(PlateListVersion, hotlistRecord);
                }
            }

            // Kept candidates whose plate the matcher links to the current read are then removed.
            // For example, read ABC123 has permit plate ABC123 and candidates [an earlier ABC123,
            // XYZ789]. If the matcher returns ABC123 for the read, only XYZ789 remains.
            var matchedPlatesRead = plateListMatcher.FindMatchedPlates(read.PlateNumber, read.State, read.ReadSource);

            foreach (var plate in matchedPlatesRead)
            {
                var matchingRecord = records.FirstOrDefault(item => item.Value.PlateNumber == plate.PlateNumber);
                // With no match, FirstOrDefault gives a default pair whose key is the empty Guid,
                // so nothing is removed. Otherwise only the first record with that plate number is
                // removed.
                if (matchingRecord.Key != Guid.Empty)
                    records.Remove(matchingRecord.Key);
            }

            return records.Keys.ToList();
        }

        private IEnumerable<SharedPermitHit> FindPermitSharingHit(IEnumerable<MatchedPlate> matchedPlates, Vehicle read)
        {
            // Search for potential hits.
            var sharedPermitHits = new List<SharedPermitHit>();
            var permitMatchedPlates = new List<MatchedPlate>();

            foreach (var mp in matchedPlates)
            {
                // Plates that are not effective, or that lack a non-empty PermitID, never reach
                // permitMatchedPlates and so can't be linked to the read.
                if (!mp.IsEffective)
                {
                    Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, string.Format("Matched plate {0} is NOT effective: shared permit will NOT be checked.", read.PlateNumber));
                    continue;
                }

                string permitId;
                if (!mp.TryGetAttributeValue("PermitID", out permitId) || string.IsNullOrEmpty(permitId))
                {
                    Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, string.Format("Matched plate {0} does not have a PermitId.", read.PlateNumber));
                    continue;
                }

                var date = DateTime.Now;
                // The window runs back ViolationInterval from the current local time and bounds
                // both the existing-violation check and the candidate search.
                var startDate = date.Subtract(ViolationInterval);

                // If a violation for this permit already exists inside the window, the permit is
                // not reported again here and is not kept for linking.
                if (m_databaseProvider.HasSharedPermitViolation(permitId, startDate))
                {
                    Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, string.Format("A Shared Permit hit has already been raised for the permit ID {0}.", permitId));
                    continue;
                }

                // Added before the candidates are filtered, so the plate can be linked to the read
                // even when no hit results.
                permitMatchedPlates.Add(mp);

                var potentialHitReadIds = m_databaseProvider.GetPermitSharingVehicleList(read.PlateNumber, permitId, startDate);
                // Candidates are filtered before the ForceExactMatch test, and that test only
                // logs. An inexact plate then gives no hit but stays available for linking.
                var readIdsToAttach = ExcludeSimilarReads(mp, read, potentialHitReadIds);

                // If the settings ForceExactMatch is enable, let's validate that the plate number and the match plate number are the same.
                if (SettingsManager.SettingsForceExactMatch && mp.PlateNumber != read.PlateNumber)
                {
                    Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, string.Format("The matched plate {0} doesn't match the original plate read {1} while the ForceExactMatch setting is enabled.", mp.PlateNumber, read.PlateNumber));
                }
                else if (readIdsToAttach != null && readIdsToAttach.Count > 0)
                {
                    AddTransientAttribute(readIdsToAttach, mp);

                    // These attributes mark the plate as a SharedPermit hit and name the first
                    // remaining read as VehicleRead. The window length is stored in
                    // invariant-format minutes, so a 2-hour interval gives "120".
                    mp.AddAttribute(new HotlistRecordAttribute("HitType", HitType.SharedPermit.ToString()));
                    mp.AddAttribute(new HotlistRecordAttribute("VehicleRead", readIdsToAttach.First().ToString()));
                    mp.AddAttribute(new HotlistRecordAttribute("DurationViolated", ViolationInterval.TotalMinutes.ToString(CultureInfo.InvariantCulture)));

                    // Add overtime violation attributes
                    mp.AddAttribute(new HotlistRecordAttribute("hide_ClosestMatchPlateNumber", mp.PlateNumber));
                    mp.AddAttribute(new HotlistRecordAttribute("hide_ClosestMatchPlateState", mp.PlateState));

                    var recordAttribute = new RecordAttribute("SharedPermitViolation", permitId);
                    // The first remaining read is loaded again and tagged with
                    // SharedPermitViolation carrying the permit ID; it becomes the found vehicle
                    // of the hit.
                    var foundVehicle = m_databaseProvider.ReadVehicle(readIdsToAttach.First());
                    foundVehicle.AddOrReplaceAttribute(recordAttribute);

                    // The logged Diff is the found read's timestamp minus the window's reference
                    // time, so it is negative for reads in the past.
                    Logger.Matching.TraceEvent(TraceEventType.Information, 0, string.Format("Plate {0} (found in '{2}' {1}) shares the same permit Id '{3}' with plate {4} (found in '{6}' in {5}). [Interval={7} - Diff={8}]",
                            read.PlateNumber, read.TimeStamp, (!string.IsNullOrEmpty(read.PermitName)) ? read.PermitName : read.ZoneFullName,
                            permitId,
                            foundVehicle.PlateNumber, foundVehicle.TimeStamp, (!string.IsNullOrEmpty(foundVehicle.PermitName)) ? foundVehicle.PermitName : foundVehicle.ZoneFullName,
                            ViolationInterval, foundVehicle.TimeStamp.Subtract(date)));
                    sharedPermitHits.Add(new SharedPermitHit(read, mp, foundVehicle));
                }
                else
                {
                    Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, string.Format("No other plate sharing the same permit id '{0}' as plate {1} has been found. [Interval={2}]", permitId, read.PlateNumber, ViolationInterval));
                }
            }

            // Runs once after the loop. The chosen plate's attributes, including any hit
            // attributes added above, go to the read through CopyAttributesToRead and are saved.
            // If no plate was checked, the read is left as it was.
            var matchedPlateWithRead = DetermineLinkedMatchedPlate(permitMatchedPlates, sharedPermitHits, read);
            if (matchedPlateWithRead != null)
            {
                MatchedPlate.CopyAttributesToRead(matchedPlateWithRead, read);
                m_databaseProvider.UpdateVehicleAttributes(read);
            }

            return sharedPermitHits;
        }
    }
}
