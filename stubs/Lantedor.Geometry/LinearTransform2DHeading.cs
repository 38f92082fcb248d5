// Stand-in for the maker's Lantedor.Geometry affine transform applied to a heading: the heading's
// direction is turned by the transform's linear part (the translation does not move a direction).
using System;
using Lantedor.Geolocation;

namespace Lantedor.Geometry
{
    public partial class LinearTransform2D
    {
        public static Heading operator *(Heading h, LinearTransform2D t)
        {
            var direction = t.Apply(new Vector2D(h.Cos, h.Sin));
            return new Heading(Math.Atan2(direction.Y, direction.X), AngleUnit.Radian);
        }
    }
}
