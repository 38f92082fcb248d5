// Stand-in for the maker's Lantedor.Geometry Polygon2D: a closed ring of points with a real
// point-in-polygon test.
using System;
using System.Collections.Generic;

namespace Lantedor.Geometry
{
    [Serializable]
    public partial class Polygon2D : List<Point2D>
    {
        public Polygon2D()
        {
        }

        public Polygon2D(IEnumerable<Point2D> pCollection)
            : base(pCollection)
        {
        }

        /// <summary>The vertices, in order.</summary>
        public IList<Point2D> Points
        {
            get { return this; }
        }

        /// <summary>Even-odd ray casting test.</summary>
        public bool IsInside(Point2D p)
        {
            var inside = false;
            for (int i = 0, j = Count - 1; i < Count; j = i++)
            {
                var a = this[i];
                var b = this[j];
                if ((a.Y > p.Y) != (b.Y > p.Y)
                    && p.X < (b.X - a.X) * (p.Y - a.Y) / (b.Y - a.Y) + a.X)
                {
                    inside = !inside;
                }
            }
            return inside;
        }
    }
}
