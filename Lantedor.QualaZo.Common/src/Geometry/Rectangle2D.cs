/*
 * Provides a serializable rectangle value held as two corner points, with equality, emptiness and
 * a union operation. Extent computes the bounding box of any point sequence, and Union builds on
 * it after handling empty inputs.
 */
using System;
using System.Collections.Generic;

using Lantedor.Geometry;

namespace Lantedor.QualaZo.Common.Geometry
{
    /// <summary>
    /// A stucture representing a rectangle in 2D. We do not use <see cref="System.Drawing.RectangleF"/> to prevent
    /// the need to reference the library just for a simple piece of data structure.
    /// </summary>
    [Serializable]
    public struct Rectangle2D
    {
        /// <summary>
        /// Default value, with both points left at the Point2D default.
        /// </summary>
        public static readonly Rectangle2D Empty;

        /// <summary>
        /// Gets a value indicating whether this <see cref="Rectangle2D"/> is empty.
        /// </summary>
        public bool IsEmpty
        {
            // Empty only when the two corners are the same point, wherever it lies; a rectangle of
            // zero width but nonzero height is not empty.
            get { return P1 == P2; }
        }

        /// <summary>
        /// Gets or sets the first point of the rectangle.
        /// </summary>
        public Point2D P1 { get; set; }
        /// <summary>
        /// Gets or sets the second point of the rectangle.
        /// </summary>
        public Point2D P2 { get; set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="Rectangle2D"/> struct.
        /// </summary>
        public Rectangle2D(Point2D point1, Point2D point2)
            : this()
        {
            // The this() initializer lets the auto-properties be assigned inside the struct
            // constructor.
            P1 = point1;
            P2 = point2;
        }

        /// <summary>
        /// Determines the extend of a list of 2D points
        /// </summary>
        public static Rectangle2D Extent(IEnumerable<Point2D> collection)
        {
            // An empty collection never enters the loop, so the result has both corners at (0,0).
            double top = 0, bottom = 0, right = 0, left = 0;

            // The first point seeds all four bounds so the starting zeros never take part in the
            // min and max.
            bool firstIteration = true;
            foreach (var p in collection)
            {
                if (firstIteration)
                {
                    top = p.Y;
                    bottom = p.Y;
                    right = p.X;
                    left = p.X;
                    firstIteration = false;
                }
                else
                {
                    // Top tracks the largest Y and bottom the smallest, so points (1,5) and (4,2)
                    // give P1 (1,5) and P2 (4,2).
                    if (top < p.Y) top = p.Y;
                    if (bottom > p.Y) bottom = p.Y;
                    if (right < p.X) right = p.X;
                    if (left > p.X) left = p.X;
                }
            }

            return new Rectangle2D(new Point2D(left, top), new Point2D(right, bottom));
        }

        public static bool operator !=(Rectangle2D rect1, Rectangle2D rect2)
        {
            return (rect1 == rect2) == false;
        }

        /// <summary>
        /// Check if two rectangle are equal.
        /// </summary>
        public static bool operator ==(Rectangle2D rect1, Rectangle2D rect2)
        {
            // Compares corner by corner, so the same box with P1 and P2 swapped is unequal.
            return rect1.P1 == rect2.P1 && rect1.P2 == rect2.P2;
        }

        /// <summary>
        /// Finds the union of two rectangles.
        /// </summary>
        public static Rectangle2D Union(Rectangle2D rectangle1, Rectangle2D rectangle2)
        {
            // Treat "non-empty" rectangle as "empty" when empty and top left at zero (to support default parameters in plugins).
            if (rectangle1.IsEmpty && rectangle1.P1.IsOrigin)
                return rectangle2;

            if (rectangle2.IsEmpty && rectangle2.P1.IsOrigin)
                return rectangle1;

            // Passing the result through Extent always normalizes it to P1 (min X, max Y) and P2
            // (max X, min Y).
            return Extent(new[] { rectangle1.P1, rectangle1.P2, rectangle2.P1, rectangle2.P2 });
        }

        public override bool Equals(object obj)
        {
            // The type check comes before the cast, so a non-Rectangle2D or null argument returns
            // false instead of throwing.
            return obj is Rectangle2D && this == (Rectangle2D)obj;
        }

        public override int GetHashCode()
        {
            return P1.GetHashCode() ^ P2.GetHashCode();

        }

    }
}
