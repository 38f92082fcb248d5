// Stand-in for the maker's Lantedor.Geometry Vector2D: rotating a vector by an angle
// (counter-clockwise, as Vector2D.Heading measures it) and capping its length.
using System;

namespace Lantedor.Geometry
{
    public partial struct Vector2D
    {
        public Vector2D GetRotated(Angle angle)
        {
            double cos = Math.Cos(angle.Radian);
            double sin = Math.Sin(angle.Radian);
            return new Vector2D(X * cos - Y * sin, X * sin + Y * cos);
        }

        /// <summary>The same vector, shortened to maxLength when it is longer.</summary>
        public Vector2D GetMaxLengthVector(double maxLength)
        {
            double length = Length;
            if (length <= maxLength || length == 0)
                return this;
            return this * (maxLength / length);
        }
    }
}
