/*
 * Polygon2D that carries a name plus an optional Zone or Permit, a capacity, a unique id and a
 * distance from the patroller. ToString and IsActive look at the Zone and the Permit to describe
 * the polygon and decide whether it applies now. The three nested comparers let sets and
 * dictionaries deduplicate polygons by the polygon's own id, by its permit id or by its zone id.
 */
using System;
using System.Collections.Generic;
using Lantedor.QualaZo.Common.Geometry;
using Lantedor.Geometry;

namespace Lantedor.QualaZo.Common.Entities
{
    public class NamedPolygon2D : Polygon2D, IHaveDistanceFromPatroller
    {
        public Zone Zone
        {
            get { return m_zone; }
            set { m_zone = value; }
        }

        public int Capacity { get; set; }

        public Permit Permit { get; set; }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public Guid UniqueId { get; set; }

        private string m_name = string.Empty;
        private Zone m_zone;

        /// <summary>
        /// Only the name is set here; Zone, Permit, UniqueId and Capacity keep their defaults until
        /// assigned.
        /// </summary>
        public NamedPolygon2D(string pName, IEnumerable<Point2D> pCollection)
            : base(pCollection)
        {
            Name = pName;
        }

        public override string ToString()
        {
            // Zone takes precedence over Permit; with neither the text is the name alone because
            // the fallback is null.
            var explanation = m_zone != null ? m_zone.Name : Permit != null ? Permit.Name : null;
            return explanation != null ? m_name + " - " + explanation : m_name;
        }

        /// <summary>
        /// Check if zone is currently active
        /// </summary>
        public bool IsActive()
        {
            // A polygon with any Permit counts as active whatever the time; otherwise the zone is
            // checked against the local clock, and a polygon with neither is inactive.
            return Permit != null || (Zone != null && Zone.IsActive(DateTime.Now));
        }

        public double DistanceFromPatroller { get; set; }

        public class PolygonsEqualityByUniqueId : IEqualityComparer<NamedPolygon2D>
        {
            public bool Equals(NamedPolygon2D x, NamedPolygon2D y)
            {
                // A null on either side gives false, so even two nulls compare unequal.
                return x != null && y != null && x.UniqueId == y.UniqueId;
            }

            public int GetHashCode(NamedPolygon2D obj)
            {
                return obj != null ? obj.UniqueId.GetHashCode() : 0;
            }
        }

        public class PolygonsEqualityByUniquePermitId : IEqualityComparer<NamedPolygon2D>
        {
            public bool Equals(NamedPolygon2D x, NamedPolygon2D y)
            {
                // Polygons lacking a permit never match, not even themselves, and their hash is 0.
                return x != null
                       && y != null
                       && y.Permit != null
                       && x.Permit != null
                       && x.Permit.UniqueId == y.Permit.UniqueId;
            }

            public int GetHashCode(NamedPolygon2D obj)
            {
                return obj != null && obj.Permit != null ? obj.Permit.UniqueId.GetHashCode() : 0;
            }
        }

        public class PolygonsEqualityByUniqueOvertimeId : IEqualityComparer<NamedPolygon2D>
        {
            public bool Equals(NamedPolygon2D x, NamedPolygon2D y)
            {
                // Same rule keyed on the zone: no zone means no match and a hash of 0.
                return x != null
                       && y != null
                       && y.Zone != null
                       && x.Zone != null
                       && x.Zone.UniqueId == y.Zone.UniqueId;
            }

            public int GetHashCode(NamedPolygon2D obj)
            {
                return obj != null && obj.Zone != null ? obj.Zone.UniqueId.GetHashCode() : 0;
            }
        }
    }
}
