/*
 * Turns a vehicle read into at most one overtime hit. Reads without the Overtime flag, or whose
 * zone is missing or inactive at the read's timestamp, yield an empty list; only the remaining
 * reads are handed to the overtime matcher, whose result is a hit or null.
 */
using System.Collections.Generic;

using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Matching.Matchers.Overtime;
using Hit = Lantedor.QualaZo.Matching.Entities.Hit;

namespace Lantedor.QualaZo.Matching.Matchers
{
    internal sealed class OvertimeHitMatchingHandler : MatchingHandler
    {
        private readonly IOvertimeMatcher m_overtimeMatcher;

        /// <summary>
        /// Instantiate an OvertimeHitMatchingHandler.
        /// Passes a null IHitFilter to the base class since Overtime hits are not registered
        /// </summary>
        public OvertimeHitMatchingHandler(IOvertimeMatcher overtimeMatcher)
            : base(null)
        {
            m_overtimeMatcher = overtimeMatcher;
        }

        /// <summary>
        /// Find overtime hits from a read.
        /// </summary>
        public IEnumerable<OvertimeHit> FindHits(Vehicle read)
        {
            // Reads not marked for overtime never reach the zone lookup or the matcher.
            if (!read.ReadType.HasFlag(ReadType.Overtime))
            {
                return new List<OvertimeHit>();
            }

            var overtimeHits = new List<OvertimeHit>();

            var zone = GetRestrictedZone(read);
            if (zone == null)
            {
                Logger.Matching.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 0, "Overtime zone '{0}' is not available. No overtime hit check for Read {1} {2}.", read.ZoneFullName, read.PlateNumber, read.State);
                return overtimeHits;
            }
            if (!zone.IsActive(read.TimeStamp))
            {
                Logger.Matching.TraceEvent(System.Diagnostics.TraceEventType.Warning, 0, "Overtime zone '{0}' is not active on {1} at {2}. No overtime hit check for Read {3} {4}.", read.ZoneFullName, read.TimeStamp.ToShortDateString(), read.TimeStamp.ToLongTimeString(), read.PlateNumber, read.State);
                return overtimeHits;
            }

            // AddRead runs only after both zone checks, so reads in an unknown or inactive zone
            // are never given to the matcher; a null result leaves the list empty.
            OvertimeHit matchOvertime = m_overtimeMatcher.AddRead(read);

            if (matchOvertime == null)
            {
                Logger.Matching.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 0, "No existing read found for read {0} {1}", read.PlateNumber, read.State);
            }
            else
            {
                Logger.Matching.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 0, "Overtime found for Read {0} {1}. Violation count = {2}", read.PlateNumber, read.State, read.NumberOfViolation);
                overtimeHits.Add(matchOvertime);
            }

            return overtimeHits;
        }

        /// <summary>
        /// plateLists is not used; the result depends only on the read, its zone and the matcher.
        /// </summary>
        public override IEnumerable<Hit> Process(HitMatchingPlateLists plateLists, Vehicle read)
        {
            return FindHits(read);
        }

        /// <summary>
        /// Looks the zone up by the read's full zone name in the shared ZoneManager; the result can
        /// be null, which FindHits checks before using it.
        /// </summary>
        private static Zone GetRestrictedZone(Vehicle read)
        {
            return ZoneManager.This.Zones.Get(read.ZoneFullName);
        }

    }
}
