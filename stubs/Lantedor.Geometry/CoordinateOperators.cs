// Stand-in for the maker's Lantedor.Geometry coordinate operators: equality of two coordinates
// (same latitude and longitude) and the explicit conversion from a framework GeoCoordinate, a null
// one giving the empty coordinate.
using System.Device.Location;

namespace Lantedor.Geometry
{
    public partial struct Coordinate
    {
        public static bool operator ==(Coordinate left, Coordinate right)
        {
            return left.Latitude == right.Latitude && left.Longitude == right.Longitude;
        }

        public static bool operator !=(Coordinate left, Coordinate right)
        {
            return !(left == right);
        }

        public static explicit operator Coordinate(GeoCoordinate geoCoordinate)
        {
            return geoCoordinate == null ? Empty : new Coordinate(geoCoordinate.Latitude, geoCoordinate.Longitude);
        }
    }
}
