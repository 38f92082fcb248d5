using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.Geometry;
using Lantedor.LicensePlateManagement.Common.Enumerations;
using System;

namespace Lantedor.QualaZo.Matching.Matchers.Overtime
{
    /// <summary>
    /// This class will provide all type of test for location matching.
    ///     Block faced: Distance between two vehicle is inside street block.
    ///     Polygon Detection:  Distance between two vehicle is inside the radius
    ///     In Parking: Ensure that positions are in the described parking in this read.
    /// </summary>
    internal sealed class LocationMatcher
    {
        /// <summary>
        /// Distance in meters
        /// </summary>
        private readonly double m_samePositionRadius;

        public LocationMatcher(double samePositionRadius)
        {
            m_samePositionRadius = samePositionRadius;
        }

        public bool IsRelatedTo(Vehicle read, Vehicle otherRead, EnforcementType enforcementType)
        {
            switch (enforcementType)
            {
                // Enforcement types without a case throw, so a new type must be handled here.
                case EnforcementType.SamePosition: return IsSufficientlyCloseTo(read, otherRead);
                case EnforcementType.BlockFace: return IsBlockFaced(read, otherRead);
                case EnforcementType.District: return IsInSameParking(read, otherRead);
                default:
                    throw new NotImplementedException("Enforcement Zone Type not recognised");
            }
        }

        private static bool IsInSameParking(Vehicle read, Vehicle otherRead)
        {
            //If no polygon is matched in either read, compare zone. If reads are in the same zone, positions are in the same parking zone.
            if (read.PolygonFullName == null && otherRead.PolygonFullName == null)
            {
                if (read.ZoneFullName == null || otherRead.ZoneFullName == null)
                    return false;
                if (read.ZoneFullName == otherRead.ZoneFullName)
                    return true;
            }

            //If polygons and zones are not null, compare the polygon and the zone.
            return (read.PolygonFullName != null && read.PolygonFullName == otherRead.PolygonFullName &&
                    read.ZoneFullName != null && read.ZoneFullName == otherRead.ZoneFullName);
        }

        private bool IsBlockFaced(Vehicle read, Vehicle otherRead)
        {
            if (read.UnitState?.Address == null || otherRead.UnitState?.Address == null)
                return false;

            // Without a street on either read, block face falls back to the radius check.
            if (string.IsNullOrEmpty(read.UnitState.Address.Street) || string.IsNullOrEmpty(otherRead.UnitState.Address.Street))
                return IsSufficientlyCloseTo(read, otherRead);

            return read.UnitState.Address.IsSameBlockFace(otherRead.UnitState.Address);
        }

        /// <summary>
        /// True if the two positions provided are closer to each other than the same-position radius.
        /// </summary>
        /// <param name="firstPosition">Position of the first object</param>
        /// <param name="secondPosition">Position of the second object</param>
        /// <returns>Returns true if the distance between the positions is below the radius. False if any of the positions are invalid.</returns>
        private bool IsInABoxAround(Point2D? firstPosition, Point2D? secondPosition)
        {
            if (!firstPosition.HasValue || !secondPosition.HasValue)
            {
                return false;
            }

            // Strictly less than the radius, so reads exactly at the radius distance count as
            // different places.
            return Conversion.Distance(firstPosition.Value, secondPosition.Value) < m_samePositionRadius;
        }

        private bool IsSufficientlyCloseTo(Vehicle read, Vehicle otherRead)
        {
            return IsInABoxAround(otherRead.Location, read.Location);
        }
    }
}
