using System;

namespace QualaZo.Common.Utilities.Geometry
{
    /// <summary>
    /// A vector in 2D. Its heading follows <see cref="Heading"/>: radians from the X axis toward
    /// the Y axis, so (1, 0) has heading 0 and (0, 1) has heading π/2.
    /// </summary>
    [Serializable]
    public struct Vector2d
    {
        public double X { get; set; }
        public double Y { get; set; }

        public Vector2d(double x, double y)
            : this()
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// The vector of length <paramref name="pLength"/> pointing along <paramref name="pHeading"/>.
        /// </summary>
        public Vector2d(Heading pHeading, double pLength)
            : this(pHeading.Cos * pLength, pHeading.Sin * pLength)
        {
        }

        public double Norm
        {
            get { return Math.Sqrt(NormSquare); }
        }

        public double NormSquare
        {
            get { return X * X + Y * Y; }
        }

        public Heading Heading
        {
            get { return new Heading(Math.Atan2(Y, X), Constants.Units.Radian); }
        }

        /// <summary>
        /// Where the projection of <paramref name="v"/> falls along this vector, as a ratio of this
        /// vector's length: 0 at its origin, 1 at its end (0 for a zero vector).
        /// </summary>
        public double GetProjectionRatio(Vector2d v)
        {
            return NormSquare == 0 ? 0 : (X * v.X + Y * v.Y) / NormSquare;
        }

        public static Vector2d operator +(Vector2d a, Vector2d b)
        {
            return new Vector2d(a.X + b.X, a.Y + b.Y);
        }

        public static Vector2d operator *(Vector2d v, double k)
        {
            return new Vector2d(v.X * k, v.Y * k);
        }

        public static Vector2d operator *(double k, Vector2d v)
        {
            return v * k;
        }
    }
}
