using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.LicensePlateManagement.Common.Enumerations;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// Enforcement zone: either an overtime zone (time limits in OrderedOvertimes, or a long-term
    /// overtime counted in days) or a permit-restriction zone (which permits may park, and when).
    /// </summary>
    [Serializable]
    public class Zone : IHaveDistanceFromPatroller
    {
        public Zone(string name)
        {
            Name = name;
            UniqueId = Guid.NewGuid();
        }

        public string Name { get; set; }

        public Guid UniqueId { get; set; }

        public int ColorArgb { get; set; }

        public double DistanceFromPatroller { get; set; }

        /// <summary>
        /// True for an overtime zone, false for a permit-restriction zone.
        /// </summary>
        public bool IsZoneOvertime { get; set; }

        public bool IsZonePermitRestrictions
        {
            get { return !IsZoneOvertime; }
        }

        /// <summary>
        /// Days a vehicle may stay in a long-term overtime zone; 0 when the zone is not one.
        /// </summary>
        public int LongTermOvertimeInDays { get; set; }

        public bool IsLongTermOvertime
        {
            get { return IsZoneOvertime && LongTermOvertimeInDays > 0; }
        }

        /// <summary>
        /// Side of the vehicle the tire images are taken on, for long-term overtime.
        /// </summary>
        public CarPosition CarPosition { get; set; }

        public List<Overtime> OrderedOvertimes { get; } = new List<Overtime>();

        public List<PermitRestriction> PermitRestrictions { get; } = new List<PermitRestriction>();

        /// <summary>
        /// True when the zone is enforced at this time: a long-term overtime zone always, an
        /// overtime zone when one of its overtimes is valid, a permit zone when one of its
        /// restrictions is active.
        /// </summary>
        public bool IsActive(DateTime dateTime)
        {
            if (IsZoneOvertime)
            {
                return IsLongTermOvertime || OrderedOvertimes.Any(o => o.IsValid(dateTime));
            }
            return PermitRestrictions.Any(r => r.IsActive(dateTime));
        }

        /// <summary>
        /// True when one of the zone's permit restrictions names the permit.
        /// </summary>
        public bool RefersToPermit(string permitName)
        {
            return PermitRestrictions.Any(r => r.RefersToPermit(permitName));
        }

        /// <summary>
        /// Start of the overtime cycle under way at the given time: that of the first ordered
        /// overtime valid then, or null when none is.
        /// </summary>
        public DateTime? GetOvertimeCycleStart(DateTime timestamp)
        {
            var overtime = OrderedOvertimes.FirstOrDefault(o => o.IsValid(timestamp));
            return overtime?.GetStartTimeOfOvertimeCycle(timestamp);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
