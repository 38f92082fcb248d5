// Stand-in for the maker's Lantedor.Mapping.Interface geodecoder contract: a map plug-in that
// matches a position to the nearest road and reverse geocodes it. No plug-in ships here; the
// contract and its result only.
using Lantedor.Geolocation;
using Lantedor.Geometry;

namespace Lantedor.Mapping.Interface
{
    public interface IMapGeodecoder
    {
        /// <summary>
        /// Matches the location (with the speed and heading of the vehicle) to the road network;
        /// null when no road matches. With reverseGeocode the address fields are filled.
        /// </summary>
        MapMatchingPoint ComputeMapMatching(Point2D location, ushort speed, Heading heading, bool reverseGeocode);
    }

    /// <summary>
    /// A position matched to a road: the point on the road, the road's heading there, how sure the
    /// match is, and the address.
    /// </summary>
    public class MapMatchingPoint
    {
        public Point2D Location { get; set; }

        public Heading RoadHeading { get; set; }

        public double ConfidenceValue { get; set; }

        public uint CivicNumber { get; set; }

        public string StreetName { get; set; }

        public string City { get; set; }

        public string PostalCode { get; set; }

        public StreetBlock StreetBlock { get; set; }
    }
}
