// Stand-in for the maker's Lantedor.Mapping.Interface trajectory segment, the point-to-coordinate
// conversion and the geographic helpers of its Utils namespace: real great-circle distance and
// spherical Mercator (metres) to latitude/longitude.
using System;
using System.Windows;
using Lantedor.Geometry;

namespace Lantedor.Mapping.Interface
{
    public interface ITrajectorySegment
    {
        Point2D Start { get; set; }

        Point2D End { get; set; }

        /// <summary>Direction of travel on the segment, in degrees.</summary>
        double Bearing { get; }

        /// <summary>Marks the segment as driven once more.</summary>
        void Darken();
    }

    /// <summary>
    /// A piece of the driven path. Two segments are equal when they join the same points in the
    /// same order.
    /// </summary>
    public class TrajectorySegment : ITrajectorySegment
    {
        public TrajectorySegment(Point2D start, Point2D end, double bearing)
        {
            Start = start;
            End = end;
            Bearing = bearing;
        }

        public Point2D Start { get; set; }

        public Point2D End { get; set; }

        public double Bearing { get; private set; }

        public void Darken()
        {
        }

        public override bool Equals(object obj)
        {
            var other = obj as TrajectorySegment;
            return other != null && other.Start == Start && other.End == End;
        }

        public override int GetHashCode()
        {
            return Start.GetHashCode() ^ (End.GetHashCode() * 397);
        }
    }

    public static class Point2DExtensions
    {
        /// <summary>X is the longitude and Y the latitude.</summary>
        public static Coordinate ToCoordinate(this Point2D point)
        {
            return new Coordinate(point.Y, point.X);
        }
    }
}

namespace Lantedor.Mapping.Interface.Utils
{
    public static class GeoTools
    {
        private const double EarthRadius = 6378137.0;

        /// <summary>Great-circle (haversine) distance between two points, in metres.</summary>
        public static double GetDistanceInMeters(double latitude1, double longitude1, double latitude2, double longitude2)
        {
            var lat1 = latitude1 * Math.PI / 180;
            var lat2 = latitude2 * Math.PI / 180;
            var dLat = lat2 - lat1;
            var dLng = (longitude2 - longitude1) * Math.PI / 180;
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            return 2 * EarthRadius * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }

        /// <summary>Logical point (spherical Mercator metres, X east, Y north) to latitude/longitude.</summary>
        public static Coordinate LogicalToGeographic(Point logical)
        {
            var longitude = logical.X / EarthRadius * 180 / Math.PI;
            var latitude = (2 * Math.Atan(Math.Exp(logical.Y / EarthRadius)) - Math.PI / 2) * 180 / Math.PI;
            return new Coordinate(latitude, longitude);
        }
    }
}
