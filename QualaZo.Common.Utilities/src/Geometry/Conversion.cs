/*
 * Converts between longitude/latitude degrees and meters on a flat local approximation, with X as
 * longitude and Y as latitude. The north-south scale is fixed from the polar circumference. The
 * east-west scale comes from the equatorial circumference times the cosine of one reference
 * latitude chosen in the constructor. Every conversion on an instance reuses that single scale
 * pair, and the static helpers build a fresh instance from the first point or the segment start.
 * Distances, lengths and headings are computed on the meter values by Point2d, Vector2d and
 * Segment2d.
 */
using System;
using System.Xml.Serialization;

namespace QualaZo.Common.Utilities.Geometry
{
    /// <summary>
    /// Represents a reference conversion structure using latitude to convert from degrees to meters and vice-versa.
    /// </summary>
    [Serializable()]
    public class Conversion
    {
        public const double EquatorialCircumference = 4.0075017e7; // (m) the Earth's equatorial circumference
        public const double PolarCircumference = 4.0007863e7; // (m) the Earth's polar circumference

        public const double DegreeToMeterY = 111132.95277777778; // (m/degree) polar circumference / 360
        /// <summary>
        /// Exact reciprocal of DegreeToMeterY, so converting a latitude offset to meters and back
        /// returns it up to rounding.
        /// </summary>
        public const double MeterToDegreeY = 8.998231172707226e-6; // (degree/m) 360 / polar circumference

        /// <summary>
        /// Set only in the constructor; the two X factors are reciprocals of each other for the
        /// reference latitude.
        /// </summary>
        private double _degreeToMeterX;
        private double _meterToDegreeX;

        /// <summary>
        /// X conversion degree to meter, depends on latitude
        /// </summary>
        public double DegreeToMeterX
        {
            get { return _degreeToMeterX; }
        }

        /// <summary>
        /// X conversion meter to degree, depends on latitude
        /// </summary>
        public double MeterToDegreeX
        {
            get { return _meterToDegreeX; }
        }

        /// <summary>
        /// Instantiates a new Conversion structure using the specified reference point.
        /// </summary>
        /// <param name="pReferencePoint">the point for which to compute conversion factors.</param>
        public Conversion(Point2d pReferencePoint)
        {
            // Only the Y of the reference point, its latitude, is used. Example: at latitude 60
            // the cosine is 0.5, so 360 degrees span about 20037508 m and one degree of longitude
            // is about 55660 m, against about 111319 m at the equator. Toward ±90 the cosine
            // approaches zero, so the meter-to-degree factor grows without bound.
            double /* (m/360degree) */ _360DegreeInMeters = EquatorialCircumference * Math.Cos((pReferencePoint.Y * Math.PI) / (180.0));
            _degreeToMeterX = _360DegreeInMeters / (360.0);
            _meterToDegreeX = (360.0) / _360DegreeInMeters;
        }

        /// <summary>
        /// Convert a 2D point from degree to meter.
        /// </summary>
        /// <param name="p">the 2D point in degree.</param>
        /// <returns>the 2D point in meter.</returns>
        public Point2d DegreeToMeter(Point2d p)
        {
            // Example at reference latitude 60: the point (1, 1) becomes about (55660, 111133) m.
            return new Point2d(_degreeToMeterX * p.X, DegreeToMeterY * p.Y);
        }

        /// <summary>
        /// Convert a 2D vector from degree to meter.
        /// </summary>
        /// <param name="v">the 2D vector in degree.</param>
        /// <returns>the 2D vector in meter.</returns>
        public Vector2d DegreeToMeter(Vector2d v)
        {
            // Vectors scale the same way as points, because the mapping has no offset.
            return new Vector2d(_degreeToMeterX * v.X, DegreeToMeterY * v.Y);
        }

        /// <summary>
        /// Convert a 2D segment from degree to meter.
        /// </summary>
        /// <param name="s">the 2D segment in degree.</param>
        /// <returns>the 2D segment in meter.</returns>
        public Segment2d DegreeToMeter(Segment2d s)
        {
            // Both ends use the reference latitude's factor, not the latitudes of the ends
            // themselves.
            return new Segment2d(new Point2d(_degreeToMeterX * s.From.X, DegreeToMeterY * s.From.Y),
                                 new Point2d(_degreeToMeterX * s.To.X, DegreeToMeterY * s.To.Y));
        }

        /// <summary>
        /// Convert a 2D point from meter to degree.
        /// </summary>
        /// <param name="p">the 2D point in meter.</param>
        /// <returns>the 2D point in degree.</returns>
        public Point2d MeterToDegree(Point2d p)
        {
            // Inverse of DegreeToMeter for the same instance, so a round trip returns the input up
            // to rounding.
            return new Point2d(_meterToDegreeX * p.X, MeterToDegreeY * p.Y);
        }

        /// <summary>
        /// Convert a 2D vector from meter to degree.
        /// </summary>
        /// <param name="v">the 2D vector in meter.</param>
        /// <returns>the 2D vector in degree.</returns>
        public Vector2d MeterToDegree(Vector2d v)
        {
            // Same per-axis factors as the point form.
            return new Vector2d(_meterToDegreeX * v.X, MeterToDegreeY * v.Y);
        }

        /// <summary>
        /// Convert a 2D segment from meter to degree.
        /// </summary>
        /// <param name="s">the 2D segment in meter.</param>
        /// <returns>the 2D segment in degree.</returns>
        public Segment2d MeterToDegree(Segment2d s)
        {
            // Both ends are scaled with the instance's single X factor.
            return new Segment2d(new Point2d(_meterToDegreeX * s.From.X, MeterToDegreeY * s.From.Y),
                                 new Point2d(_meterToDegreeX * s.To.X, MeterToDegreeY * s.To.Y));
        }

        /// <summary>
        /// Convert the distance between two points from degree to meter.
        /// </summary>
        /// <param name="p1">the first 2D point in degree.</param>
        /// <param name="p2">the second 2D point in degree.</param>
        /// <returns>the distance between both points in meter.</returns>
        public double GetDistance(Point2d p1, Point2d p2)
        {
            // Both points are scaled before measuring, so the result depends on the instance's
            // reference latitude rather than on the points' own latitudes.
            return DegreeToMeter(p1).GetDistance(DegreeToMeter(p2));
        }

        /// <summary>
        /// Convert the squared distance between two points from degree to meter.
        /// </summary>
        /// <param name="p1">the first 2D point in degree.</param>
        /// <param name="p2">the second 2D point in degree.</param>
        /// <returns>the squared distance between both points in meter.</returns>
        public double GetDistanceSq(Point2d p1, Point2d p2)
        {
            // Same scaling as GetDistance; this form avoids the square root when only comparisons
            // are needed.
            return DegreeToMeter(p1).GetDistanceSq(DegreeToMeter(p2));
        }

        /// <summary>
        /// Convert the norm vector from degree to meter.
        /// </summary>
        /// <param name="v">the 2D vector in degree.</param>
        /// <returns>the norm vector in meter.</returns>
        public double GetLength(Vector2d v)
        {
            // The vector is scaled to meters first and then measured, since its degree components
            // are not in equal units.
            return DegreeToMeter(v).Norm;
        }

        /// <summary>
        /// Convert the segment length between two points from degree to meter.
        /// </summary>
        /// <param name="s">the 2D segment in degree.</param>
        /// <returns>the segment length in meter.</returns>
        public double GetLength(Segment2d s)
        {
            // Length is measured after scaling both ends to meters.
            return DegreeToMeter(s).Length;
        }

        /// <summary>
        /// Convert the squared norm vector from degree to meter.
        /// </summary>
        /// <param name="v">the 2D vector in degree.</param>
        /// <returns>the squared norm vector in meter.</returns>
        public double GetLengthSq(Vector2d v)
        {
            // Squared norm of the meter vector, with the same scaling as GetLength.
            return DegreeToMeter(v).NormSquare;
        }

        /// <summary>
        /// Convert the squared length between two points from degree to meter.
        /// </summary>
        /// <param name="s">the 2D segment in degree.</param>
        /// <returns>the squared segment length in meter.</returns>
        public double GetLengthSq(Segment2d s)
        {
            // Squared length of the meter segment, with the same scaling as GetLength.
            return DegreeToMeter(s).LengthSq;
        }

        /// <summary>
        /// Convert the heading vector from degree to meter.
        /// </summary>
        /// <param name="v">the 2D vector in degree.</param>
        /// <returns>the heading vector in meter.</returns>
        public Heading GetHeading(Vector2d v)
        {
            // Converting before taking the heading matters because the degree axes differ in
            // length: at latitude 60, a vector of (1, 1) degrees is about (55660, 111133) m, well
            // off the 45-degree diagonal.
            return DegreeToMeter(v).Heading;
        }

        /// <summary>
        /// Convert the heading segment from degree to meter.
        /// </summary>
        /// <param name="s">the 2D segment in degree.</param>
        /// <returns>the heading segment in meter.</returns>
        public Heading GetHeading(Segment2d s)
        {
            // The segment is scaled to meters before its heading is taken, for the same reason as
            // the vector form.
            return DegreeToMeter(s).Heading;
        }

        /// <summary>
        /// Convert the distance between two points from degree to meter.
        /// </summary>
        /// <param name="p1">the first 2D point in degree.</param>
        /// <param name="p2">the second 2D point in degree.</param>
        /// <returns>the distance between both points in meter.</returns>
        public static double Distance(Point2d p1, Point2d p2)
        {
            // The scale comes from p1's latitude only, so Distance(p1, p2) and Distance(p2, p1)
            // can differ when the latitudes differ.
            Conversion conv = new Conversion(p1);
            return conv.GetDistance(p1, p2);
        }

        /// <summary>
        /// Convert the squared distance between two points from degree to meter.
        /// </summary>
        /// <param name="p1">the first 2D point in degree.</param>
        /// <param name="p2">the second 2D point in degree.</param>
        /// <returns>the squared distance between both points in meter.</returns>
        public static double DistanceSq(Point2d p1, Point2d p2)
        {
            // Uses p1's latitude for the scale, as Distance does.
            Conversion conv = new Conversion(p1);
            return conv.GetDistanceSq(p1, p2);
        }

        /// <summary>
        /// Convert the segment length between two points from degree to meter.
        /// </summary>
        /// <param name="s">the 2D segment in degree.</param>
        /// <returns>the segment length in meter.</returns>
        public static double Length(Segment2d s)
        {
            // Uses the segment start's latitude for the whole segment.
            Conversion conv = new Conversion(s.From);
            return conv.GetLength(s);
        }

        /// <summary>
        /// Convert the squared length between two points from degree to meter.
        /// </summary>
        /// <param name="s">the 2D segment in degree.</param>
        /// <returns>the squared segment length in meter.</returns>
        public static double LengthSq(Segment2d s)
        {
            // Uses the segment start's latitude, as Length does.
            Conversion conv = new Conversion(s.From);
            return conv.GetLengthSq(s);
        }

        /// <summary>
        /// Convert the heading segment from degree to meter.
        /// </summary>
        /// <param name="s">the 2D segment in degree.</param>
        /// <returns>the heading segment in meter.</returns>
        public static Heading Heading(Segment2d s)
        {
            // Uses the segment start's latitude; the heading is taken from the meter segment.
            Conversion conv = new Conversion(s.From);
            return conv.GetHeading(s);
        }
    }
}
