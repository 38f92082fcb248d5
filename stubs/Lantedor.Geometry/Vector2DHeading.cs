// Stand-in for the maker's Lantedor.Geometry Vector2D built from a direction and a length: the
// heading is counter-clockwise from east (X east, Y north).
using Lantedor.Geolocation;

namespace Lantedor.Geometry
{
    public partial struct Vector2D
    {
        public Vector2D(Heading heading, double length)
        {
            X = length * heading.Cos;
            Y = length * heading.Sin;
        }
    }
}
