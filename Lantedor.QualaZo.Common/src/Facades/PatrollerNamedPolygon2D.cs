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

        /// <summary>
        /// The colour the polygon is drawn in: that of its zone, else of its permit.
        /// </summary>
        public int ColorArgb
        {
            get { return Zone != null ? Zone.ColorArgb : Permit != null ? Permit.ColorArgb : 0; }
        }

        /// <summary>
        /// The name of the rule the polygon enforces: its zone's, else its permit's.
        /// </summary>
        public string RuleName
        {
            get { return Zone != null ? Zone.Name : Permit != null ? Permit.Name : string.Empty; }
        }

        public override string ToString()
        {
            var explanation = Zone != null ? Zone.Name : Permit != null ? Permit.Name : string.Empty;
            return Name + " - " + explanation;
        }
    }
}
