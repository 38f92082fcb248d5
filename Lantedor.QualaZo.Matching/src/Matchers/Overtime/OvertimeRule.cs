using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Matching.Entities;

namespace Lantedor.QualaZo.Matching.Matchers.Overtime
{
    /// <summary>
    /// The overtime rule of the zones: a vehicle is overtime when it has been seen at the same
    /// place for longer than the time limit of the zone's overtime in force (plus its grace
    /// period), or for longer than the days of a long-term overtime zone. Each violation already
    /// given starts a new period of the same length.
    /// </summary>
    internal sealed class OvertimeRule : IOvertimeRule
    {
        private readonly IZoneManager m_zoneManager;
        private readonly int m_minutesToDueReads;

        public OvertimeRule(IZoneManager zoneManager, int minutesToDueReads)
        {
            m_zoneManager = zoneManager;
            m_minutesToDueReads = minutesToDueReads;
        }

        /// <summary>
        /// The reads that are overtime now or will be within the configured minutes.
        /// </summary>
        public List<Vehicle> SelectDueVehicles(DateTime timestamp, List<Vehicle> reads)
        {
            var dueTime = timestamp.AddMinutes(m_minutesToDueReads);
            return reads.Where(read => read != null && IsOvertime(read, dueTime, (uint)System.Math.Max(0, read.NumberOfViolation))).ToList();
        }

        public bool IsOvertime(Vehicle lastReadOccurrence, DateTime timestamp, uint currentViolation)
        {
            var limit = GetAllowedDuration(lastReadOccurrence, timestamp);
            if (!limit.HasValue)
            {
                return false;
            }

            var elapsed = timestamp - lastReadOccurrence.TimeStamp;
            return elapsed > TimeSpan.FromTicks(limit.Value.Ticks * (currentViolation + 1));
        }

        private TimeSpan? GetAllowedDuration(Vehicle read, DateTime timestamp)
        {
            var zone = m_zoneManager.GetZone(read.ZoneGuid);
            if (zone == null || !zone.IsZoneOvertime)
            {
                return null;
            }

            if (zone.IsLongTermOvertime)
            {
                return TimeSpan.FromDays(zone.LongTermOvertimeInDays);
            }

            var overtime = zone.OrderedOvertimes.FirstOrDefault(o => o.IsValid(timestamp));
            if (overtime == null || overtime.TimeLimit <= TimeSpan.Zero)
            {
                return null;
            }

            return overtime.TimeLimit + overtime.GracePeriod;
        }
    }
}
