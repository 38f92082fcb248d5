using System;

namespace QualaZo.Common.Utilities.Geometry
{
    /// <summary>
    /// A point in 2D; X and Y are meters or degrees (longitude, latitude) as the caller chooses.
    /// </summary>
    [Serializable]
    public struct Point2d
    {
        public double X { get; set; }
        public double Y { get; set; }

        public Point2d(double x, double y)
            : this()
        {
            X = x;
            Y = y;
        }

        public double GetDistance(Point2d p)
        {
            return Math.Sqrt(GetDistanceSq(p));
        }

        public double GetDistanceSq(Point2d p)
        {
            return (p - this).NormSquare;
        }

        /// <summary>
        /// The point at ratio <paramref name="t"/> from this point to <paramref name="p"/>: 0 gives
        /// this point, 1 gives p.
        /// </summary>
        public Point2d GetInterpolation(Point2d p, double t)
        {
            return this + t * (p - this);
        }

        public static Vector2d operator -(Point2d destinationPoint, Point2d originPoint)
        {
            return new Vector2d(destinationPoint.X - originPoint.X, destinationPoint.Y - originPoint.Y);
        }

        public static Point2d operator +(Point2d p, Vector2d v)
        {
            return new Point2d(p.X + v.X, p.Y + v.Y);
        }

        public static explicit operator Vector2d(Point2d p)
        {
            return new Vector2d(p.X, p.Y);
        }
    }
}
