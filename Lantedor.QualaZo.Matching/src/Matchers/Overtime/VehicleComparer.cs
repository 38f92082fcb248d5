using System;
using System.Linq;
using Lantedor.LicensePlateManagement.Common.Enumerations;
using Lantedor.Matcher;
using Lantedor.Matcher.Entities;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Matching.Entities;

namespace Lantedor.QualaZo.Matching.Matchers.Overtime
{
    internal sealed class VehicleComparerResult
    {
        public VehicleComparerResult(bool sameVehicle, VehicleComparerDetails details, string extraDetails = null)
        {
            SameVehicle = sameVehicle;
            Details = details;
            ExtraDetails = extraDetails ?? string.Empty;
        }

        public bool SameVehicle { get; private set; }

        public VehicleComparerDetails Details { get; private set; }

        public string ExtraDetails { get; private set; }

        public static implicit operator bool(VehicleComparerResult result)
        {
            return result.SameVehicle;
        }
    }

    /// <summary>
    /// Tells whether two overtime reads are the same vehicle at the same place: the plates must
    /// match (exactly, or within the overtime matcher's fuzzy settings and sharing enough
    /// characters), and the reads must be in the same zone and related by the zone's enforcement
    /// (radius, block face or parking).
    /// </summary>
    internal sealed class VehicleComparer
    {
        private readonly IZoneManager m_zoneManager;
        private readonly LocationMatcher m_locationMatcher;
        private string[] m_ocrEquivalents;
        private IFuzzyMatchingSettings[] m_perLengthSettings;
        private int m_necessaryCommonLength;
        private int m_necessaryContiguousLength;

        public VehicleComparer(IZoneManager zoneManager, double samePositionRadius)
        {
            m_zoneManager = zoneManager;
            m_locationMatcher = new LocationMatcher(samePositionRadius);
        }

        public void SetMatcherSettings(string[] ocr, IFuzzyMatchingSettings[] perLength, int necessaryCommonLength, int necessaryContiguousLength)
        {
            m_ocrEquivalents = ocr;
            m_perLengthSettings = perLength;
            m_necessaryCommonLength = necessaryCommonLength;
            m_necessaryContiguousLength = necessaryContiguousLength;
        }

        public VehicleComparerResult Compare(Vehicle existingRead, Vehicle read)
        {
            if (ReferenceEquals(existingRead, read) || existingRead.VehicleId == read.VehicleId)
            {
                return new VehicleComparerResult(true, VehicleComparerDetails.SameInstances);
            }

            if (!ArePlatesSame(existingRead.PlateNumber, read.PlateNumber))
            {
                return new VehicleComparerResult(false, VehicleComparerDetails.DifferentPlateNumbers);
            }

            var existingZone = existingRead.PolygonGuid == Guid.Empty ? existingRead.ZoneGuid : existingRead.PolygonGuid;
            var zone = read.PolygonGuid == Guid.Empty ? read.ZoneGuid : read.PolygonGuid;
            if (existingZone != zone)
            {
                return new VehicleComparerResult(false, VehicleComparerDetails.DifferentLocations, "The reads are in different zones.");
            }

            var enforcement = GetEnforcementType(read);
            if (!m_locationMatcher.IsRelatedTo(read, existingRead, enforcement))
            {
                return new VehicleComparerResult(false, VehicleComparerDetails.DifferentLocations,
                    string.Format("The reads are not at the same place ({0} enforcement).", enforcement));
            }

            return new VehicleComparerResult(true, VehicleComparerDetails.SamePlateNumbersAndLocations);
        }

        private EnforcementType GetEnforcementType(Vehicle read)
        {
            var zone = m_zoneManager.GetZone(read.ZoneGuid);
            if (zone == null)
            {
                return EnforcementType.SamePosition;
            }

            var overtime = zone.OrderedOvertimes.FirstOrDefault(o => o.IsValid(read.TimeStamp)) ?? zone.OrderedOvertimes.FirstOrDefault();
            return overtime == null ? EnforcementType.SamePosition : overtime.EnforcementZone;
        }

        private bool ArePlatesSame(string first, string second)
        {
            if (string.Equals(first, second, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            if (string.IsNullOrEmpty(first) || string.IsNullOrEmpty(second) || m_perLengthSettings == null)
            {
                return false;
            }

            var matcher = MatcherFactory.New();
            matcher.SetOcrEquivalents(m_ocrEquivalents);
            matcher.SetFuzzyMatchingSettings(m_perLengthSettings);
            matcher.AddPlateRecord(new MatcherRecord(first, string.Empty, null));
            if (!matcher.FuzzyMatching(second).Any())
            {
                return false;
            }

            return CountCommon(first, second) >= m_necessaryCommonLength
                   && LongestCommonRun(first, second) >= m_necessaryContiguousLength;
        }

        private static int CountCommon(string first, string second)
        {
            var remaining = second.ToUpperInvariant().ToList();
            var count = 0;
            foreach (var c in first.ToUpperInvariant())
            {
                if (remaining.Remove(c))
                {
                    count++;
                }
            }

            return count;
        }

        private static int LongestCommonRun(string first, string second)
        {
            var a = first.ToUpperInvariant();
            var b = second.ToUpperInvariant();
            var best = 0;
            var run = new int[a.Length + 1, b.Length + 1];
            for (var i = 1; i <= a.Length; i++)
            {
                for (var j = 1; j <= b.Length; j++)
                {
                    run[i, j] = a[i - 1] == b[j - 1] ? run[i - 1, j - 1] + 1 : 0;
                    best = System.Math.Max(best, run[i, j]);
                }
            }

            return best;
        }
    }
}
