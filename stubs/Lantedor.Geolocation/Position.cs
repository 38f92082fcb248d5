// Stand-in for the maker's Lantedor.Geolocation Position: a location (longitude X, latitude Y)
// with a heading and a time stamp. Heading itself is built in the Lantedor.Geometry stand-in.
using System;
using Lantedor.Geometry;

namespace Lantedor.Geolocation
{
    [Serializable]
    public partial class Position
    {
        public Position()
        {
        }

        public Position(Point2D pLocation, Heading pHeading)
        {
            Location = pLocation;
            Heading = pHeading;
        }

        public Point2D Location { get; set; }

        public Heading Heading { get; set; }

        public DateTime Timestamp { get; set; }

        public override string ToString()
        {
            return Location + " " + Heading;
        }
    }
}
