// Stand-in for the maker's Lantedor.Geometry 2D types: points, vectors and segments with real
// vector maths (distances, headings, interpolation, affine transforms).
using System;
using System.Globalization;
using Lantedor.Geolocation;

namespace Lantedor.Geometry
{
    [Serializable]
    public partial struct Point2D
    {
        /// <summary>The point (0, 0), standing for "no point".</summary>
        public static readonly Point2D Empty = new Point2D();

        public Point2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }

        /// <summary>True for the point (0, 0), which also stands for "no location".</summary>
        public bool IsOrigin
        {
            get { return X == 0 && Y == 0; }
        }

        public double GetDistance(Point2D p)
        {
            return Math.Sqrt(GetDistanceSq(p));
        }

        public double GetDistanceSq(Point2D p)
        {
            var dx = p.X - X;
            var dy = p.Y - Y;
            return dx * dx + dy * dy;
        }

        /// <summary>Point at the fraction pAlpha of the way from this point to p.</summary>
        public Point2D GetInterpolation(Point2D p, double pAlpha)
        {
            return new Point2D((1 - pAlpha) * X + pAlpha * p.X, (1 - pAlpha) * Y + pAlpha * p.Y);
        }

        public static Vector2D operator -(Point2D a, Point2D b)
        {
            return new Vector2D(a.X - b.X, a.Y - b.Y);
        }

        public static Point2D operator +(Point2D a, Vector2D v)
        {
            return new Point2D(a.X + v.X, a.Y + v.Y);
        }

        public static Point2D operator -(Point2D a, Vector2D v)
        {
            return new Point2D(a.X - v.X, a.Y - v.Y);
        }

        public static Point2D operator *(Point2D p, LinearTransform2D t)
        {
            return t.Apply(p);
        }

        public static explicit operator Vector2D(Point2D p)
        {
            return new Vector2D(p.X, p.Y);
        }

        public static bool operator ==(Point2D a, Point2D b)
        {
            return a.X == b.X && a.Y == b.Y;
        }

        public static bool operator !=(Point2D a, Point2D b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Point2D && this == (Point2D)obj;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ (Y.GetHashCode() * 397);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0}, {1})", X, Y);
        }
    }

    [Serializable]
    public partial struct Vector2D
    {
        public Vector2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double LengthSq
        {
            get { return X * X + Y * Y; }
        }

        /// <summary>Setting the length rescales the vector, keeping its heading.</summary>
        public double Length
        {
            get { return Math.Sqrt(LengthSq); }
            set
            {
                double length = Length;
                X = X * value / length;
                Y = Y * value / length;
            }
        }

        public Heading Heading
        {
            get { return new Heading(Math.Atan2(Y, X), AngleUnit.Radian); }
        }

        public Vector2D Divide(double d)
        {
            return new Vector2D(X / d, Y / d);
        }

        public double Dot(Vector2D v)
        {
            return X * v.X + Y * v.Y;
        }

        public static Vector2D operator +(Vector2D a, Vector2D b)
        {
            return new Vector2D(a.X + b.X, a.Y + b.Y);
        }

        public static Vector2D operator -(Vector2D a, Vector2D b)
        {
            return new Vector2D(a.X - b.X, a.Y - b.Y);
        }

        public static Vector2D operator -(Vector2D a)
        {
            return new Vector2D(-a.X, -a.Y);
        }

        public static Vector2D operator *(Vector2D a, double d)
        {
            return new Vector2D(a.X * d, a.Y * d);
        }

        public static Vector2D operator *(double d, Vector2D a)
        {
            return a * d;
        }

        public static explicit operator Point2D(Vector2D v)
        {
            return new Point2D(v.X, v.Y);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "[{0}, {1}]", X, Y);
        }
    }

    [Serializable]
    public partial class Segment2D
    {
        public Segment2D(Point2D from, Point2D to)
        {
            From = from;
            To = to;
        }

        public Point2D From { get; set; }

        public Point2D To { get; set; }

        public Vector2D Vector
        {
            get { return To - From; }
        }

        public double Length
        {
            get { return Vector.Length; }
        }

        public double LengthSq
        {
            get { return Vector.LengthSq; }
        }

        /// <summary>Heading from From to To.</summary>
        public Heading Heading
        {
            get { return Vector.Heading; }
        }

        public override string ToString()
        {
            return From + " -> " + To;
        }
    }

    /// <summary>
    /// Affine transform p * T = p.X * XAxis + p.Y * YAxis + Translation.
    /// </summary>
    [Serializable]
    public partial class LinearTransform2D
    {
        public LinearTransform2D(Vector2D xAxis, Vector2D yAxis, Vector2D translation)
        {
            XAxis = xAxis;
            YAxis = yAxis;
            Translation = translation;
        }

        public LinearTransform2D(LinearTransform2D other)
            : this(other.XAxis, other.YAxis, other.Translation)
        {
        }

        public Vector2D XAxis { get; private set; }

        public Vector2D YAxis { get; private set; }

        public Vector2D Translation { get; private set; }

        public Point2D Apply(Point2D p)
        {
            return new Point2D(p.X * XAxis.X + p.Y * YAxis.X + Translation.X,
                               p.X * XAxis.Y + p.Y * YAxis.Y + Translation.Y);
        }

        public Vector2D Apply(Vector2D v)
        {
            return new Vector2D(v.X * XAxis.X + v.Y * YAxis.X, v.X * XAxis.Y + v.Y * YAxis.Y);
        }
    }

    public enum Shape
    {
        None,
        Point,
        Line,
        Polygon,
        Circle,
        Rectangle
    }
}
