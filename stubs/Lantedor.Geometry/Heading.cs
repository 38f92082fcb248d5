// Stand-in for the maker's Lantedor.Geolocation Heading: a direction kept in radians in (-pi, pi],
// counter-clockwise from east; MapDegree reads it as a compass bearing (0 = north, 90 = east).
// It is built in this assembly because the geometry types return headings (Segment2D.Heading).
using System;

namespace Lantedor.Geolocation
{
    public enum AngleUnit
    {
        Radian,
        Degree,
        MapDegree
    }

    [Serializable]
    public partial struct Heading
    {
        private double m_radian;

        public Heading(double pDegree)
            : this(pDegree, AngleUnit.Degree)
        {
        }

        public Heading(double pAngle, AngleUnit pUnit)
        {
            switch (pUnit)
            {
                case AngleUnit.Radian: m_radian = Normalize(pAngle); break;
                case AngleUnit.Degree: m_radian = Normalize(pAngle * Math.PI / 180.0); break;
                case AngleUnit.MapDegree: m_radian = Normalize((90.0 - pAngle) * Math.PI / 180.0); break;
                default: throw new ArgumentException("Invalid angle unit.", nameof(pUnit));
            }
        }

        public double Radian
        {
            get { return m_radian; }
            set { m_radian = Normalize(value); }
        }

        public double Degree
        {
            get { return m_radian * 180.0 / Math.PI; }
            set { m_radian = Normalize(value * Math.PI / 180.0); }
        }

        public double MapDegree
        {
            get
            {
                var value = 90.0 - Degree;
                value %= 360.0;
                return value < 0 ? value + 360.0 : value;
            }
            set { m_radian = Normalize((90.0 - value) * Math.PI / 180.0); }
        }

        public double Sin { get { return Math.Sin(m_radian); } }

        public double Cos { get { return Math.Cos(m_radian); } }

        /// <summary>Turns along the shortest way from this heading to pOther by the fraction pAlpha.</summary>
        public Heading GetInterpolation(Heading pOther, double pAlpha)
        {
            var delta = Normalize(pOther.m_radian - m_radian);
            return new Heading(m_radian + pAlpha * delta, AngleUnit.Radian);
        }

        /// <summary>Signed smallest angle, in radians, from pOther to this heading.</summary>
        public double GetDifference(Heading pOther)
        {
            return Normalize(m_radian - pOther.m_radian);
        }

        /// <summary>Signed smallest turn, in degrees, from b to a.</summary>
        public static Lantedor.Geometry.Angle operator -(Heading a, Heading b)
        {
            return new Lantedor.Geometry.Angle(a.GetDifference(b) * 180.0 / Math.PI);
        }

        /// <summary>Turns the heading by the angle (degrees, counter-clockwise), so (h + a) - h is a.</summary>
        public static Heading operator +(Heading h, Lantedor.Geometry.Angle a)
        {
            return new Heading(h.m_radian + a.Degree * Math.PI / 180.0, AngleUnit.Radian);
        }

        public static bool operator ==(Heading a, Heading b)
        {
            return a.m_radian == b.m_radian;
        }

        public static bool operator !=(Heading a, Heading b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Heading && this == (Heading)obj;
        }

        public override int GetHashCode()
        {
            return m_radian.GetHashCode();
        }

        public override string ToString()
        {
            return MapDegree.ToString("0.##");
        }

        private static double Normalize(double pRadian)
        {
            var value = Math.IEEERemainder(pRadian, 2 * Math.PI);
            return value <= -Math.PI ? value + 2 * Math.PI : value;
        }
    }
}
