// Stand-in for the maker's Lantedor.Geometry coordinate: whether a coordinate is the empty one
// (both values zero, as Coordinate.Empty), which the Patroller map and vehicle layers test before
// showing a position.
namespace Lantedor.Geometry
{
    public partial struct Coordinate
    {
        public bool IsEmpty => Latitude == 0 && Longitude == 0;
    }
}
