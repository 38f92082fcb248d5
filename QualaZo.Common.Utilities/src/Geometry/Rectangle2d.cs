using System;
using System.Collections.Generic;

namespace QualaZo.Common.Utilities.Geometry
{
    /// <summary>
    /// A rectangle in 2D held as two corners: P1 (min X, max Y) and P2 (max X, min Y).
    /// </summary>
    [Serializable]
    public struct Rectangle2d
    {
        public static readonly Rectangle2d Empty;

        public Point2d P1 { get; set; }
        public Point2d P2 { get; set; }

        public Rectangle2d(Point2d point1, Point2d point2)
            : this()
        {
            P1 = point1;
            P2 = point2;
        }

        /// <summary>
        /// The bounding box of the points; an empty collection gives both corners at (0, 0).
        /// </summary>
        public static Rectangle2d Extent(IEnumerable<Point2d> pCollection)
        {
            double top = 0, bottom = 0, right = 0, left = 0;
            bool first = true;
            foreach (Point2d p in pCollection)
            {
                if (first || p.Y > top) top = p.Y;
                if (first || p.Y < bottom) bottom = p.Y;
                if (first || p.X > right) right = p.X;
                if (first || p.X < left) left = p.X;
                first = false;
            }

            return new Rectangle2d(new Point2d(left, top), new Point2d(right, bottom));
        }
    }
}
