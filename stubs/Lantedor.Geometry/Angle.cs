// Stand-in for the maker's Lantedor.Geometry Angle: an angle in degrees, as the difference of two
// headings gives it.
using System;

namespace Lantedor.Geometry
{
    [Serializable]
    public struct Angle
    {
        private readonly double m_degree;

        public Angle(double degree)
        {
            m_degree = degree;
        }

        public Angle(double value, Lantedor.Geolocation.AngleUnit unit)
        {
            m_degree = unit == Lantedor.Geolocation.AngleUnit.Radian ? value * 180.0 / Math.PI : value;
        }

        public double Degree
        {
            get { return m_degree; }
        }

        public double Radian
        {
            get { return m_degree * Math.PI / 180.0; }
        }

        public Angle GetAbsolute()
        {
            return new Angle(Math.Abs(m_degree));
        }

        public static bool operator <=(Angle a, Angle b)
        {
            return a.m_degree <= b.m_degree;
        }

        public static bool operator >=(Angle a, Angle b)
        {
            return a.m_degree >= b.m_degree;
        }

        public static bool operator <(Angle a, Angle b)
        {
            return a.m_degree < b.m_degree;
        }

        public static bool operator >(Angle a, Angle b)
        {
            return a.m_degree > b.m_degree;
        }

        public static Angle operator -(Angle a)
        {
            return new Angle(-a.m_degree);
        }
    }
}
