// Stand-in for the maker's Lantedor.Geometry: whether a location (with a search radius around it)
// lies in a polygon, and its distance to the polygon.
using System;

namespace Lantedor.Geometry
{
    public partial class Polygon2D
    {
        private const int RadiusSamples = 8;

        /// <summary>
        /// Tests the location and <see cref="RadiusSamples"/> points on the ellipse of the given
        /// radius (X and Y half-axes) around it; the location is in the polygon when at least
        /// minimalPoints of those nine points are inside.
        /// </summary>
        public bool IsInsidePolygon(Point2D location, Point2D radius, int minimalPoints)
        {
            int inside = IsInside(location) ? 1 : 0;
            for (int i = 0; i < RadiusSamples; i++)
            {
                double angle = 2 * Math.PI * i / RadiusSamples;
                if (IsInside(new Point2D(location.X + radius.X * Math.Cos(angle), location.Y + radius.Y * Math.Sin(angle))))
                    inside++;
            }
            return inside >= Math.Max(1, Math.Min(minimalPoints, RadiusSamples + 1));
        }

        /// <summary>0 inside the polygon, else the shortest distance to its edges.</summary>
        public double DistanceFromPolygon(Point2D location)
        {
            if (Count == 0)
                return double.NaN;
            if (IsInside(location))
                return 0;

            double best = double.MaxValue;
            for (int i = 0, j = Count - 1; i < Count; j = i++)
            {
                best = Math.Min(best, DistanceToSegment(location, this[j], this[i]));
            }
            return best;
        }

        private static double DistanceToSegment(Point2D p, Point2D a, Point2D b)
        {
            double dx = b.X - a.X;
            double dy = b.Y - a.Y;
            double lengthSq = dx * dx + dy * dy;
            double t = lengthSq == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / lengthSq));
            return p.GetDistance(new Point2D(a.X + t * dx, a.Y + t * dy));
        }
    }
}
