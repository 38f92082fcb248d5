using System;
using System.Collections.Generic;
using Lantedor.Geometry;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// A zone or permit polygon as shown on the map.
    /// </summary>
    public sealed class PatrollerNamedPolygon2D : Polygon2D
    {
        public PatrollerNamedPolygon2D(string name, IEnumerable<Point2D> points)
            : base(points)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public Guid UniqueId { get; set; }

        public double DistanceFromPatroller { get; set; }

        public Zone Zone { get; set; }

        public Permit Permit { get; set; }

        public override string ToString()
        {
            var explanation = Zone != null ? Zone.Name : Permit != null ? Permit.Name : string.Empty;
            return Name + " - " + explanation;
        }
    }
}
