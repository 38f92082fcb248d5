// Stand-in for the maker's Lantedor.Geometry point: whether a point is the empty one (Point2D.Empty,
// the point (0, 0)), which the Patroller's trajectory tests before joining positions.
namespace Lantedor.Geometry
{
    public partial struct Point2D
    {
        public bool IsEmpty => X == 0 && Y == 0;
    }
}
