/*
 * Converts between longitude/latitude degrees and meters with a flat approximation around one
 * reference latitude, and records a database version as a Guid with its update time. A Conversion
 * instance fixes the meters-per-degree factor for longitude from its reference point, while
 * latitude uses a fixed factor. Points, segments and vectors are scaled axis by axis into meters
 * and then measured with their own geometry members, so distances, lengths and headings come out
 * in meters. The static helpers build a new instance per call from the first point, while the
 * instance methods let many measurements share one factor.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

// ReSharper disable CheckNamespace
namespace Lantedor.QualaZo.Common
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Helps convert between meters and degree lat/long
    /// </summary>
    [Serializable]
    public class Conversion
    {
        /// <summary>
        /// Conversion ratio from degree to meters on the y-axis (latitude)
        /// </summary>
        public const double DegreeToMeterY = PolarCircumference / 360;


        /// <summary>
        /// Equatorial circumference
        /// </summary>
        /// <value></value>
        public const double EquatorialCircumference = 40075017;

        /// <summary>
        /// Conversion ratio from meters to degree on the y-axis (latitude)
        /// </summary>
        /// <value></value>
        public const double MeterToDegreeY = 360 / PolarCircumference;

        /// <summary>
        /// Polar circumference
        /// </summary>
        public const double PolarCircumference = 40007863;

        /// <summary>
        /// Conversion ratio from degree to meters on the x-axis (longitude)
        /// </summary>
        public double DegreeToMeterX
        {
            // Meters per degree of longitude at the reference latitude; set once in the
            // constructor.
            get; private set;
        }

        /// <summary>
        /// Conversion ratio from meters to degree on the x-axis (longitude)
        /// </summary>
        /// <value></value>
        public double MeterToDegreeX
        {
            // Inverse of DegreeToMeterX, so it grows without bound as the reference latitude nears
            // ±90°.
            get; private set;
        }

        /// <summary>
        /// Conversion utility for meter to lat/long and back
        /// </summary>
        /// <param name="pReferencePoint">The reference point used to create the conversion factor.</param>
        public Conversion(Lantedor.Geometry.Point2D pReferencePoint)
        {
            // Only the reference latitude (Y) matters, because a degree of longitude shrinks with
            // its cosine. Example: at 45°, 40075017 × 0.7071 / 360 ≈ 78715 m, against ≈ 111319 m
            // at the equator; latitude always uses 40007863 / 360 ≈ 111133 m.
            double degreeToMeterX = EquatorialCircumference * System.Math.Cos(pReferencePoint.Y * System.Math.PI / 180) / 360;
            DegreeToMeterX = degreeToMeterX;
            // At ±90° the cosine is not exactly zero, so degreeToMeterX is about 6.8e-12 and this factor about
            // 1.5e11 rather than a division by zero.
            MeterToDegreeX = 1 / degreeToMeterX;
        }

        /// <summary>
        /// Convenience function, notice that this is inefficient if the conversion baseon the first point
        /// </summary>
        /// <param name="p1">The p1.</param>
        /// <param name="p2">The p2.</param>
        /// <returns></returns>
        public static double Distance(Lantedor.Geometry.Point2D p1, Lantedor.Geometry.Point2D p2)
        {
            // The factor comes from p1's latitude, so Distance(p1, p2) and Distance(p2, p1) can
            // differ slightly when the latitudes differ; for many measurements in one area, reuse
            // one instance instead.
            var conversion = new Conversion(p1);
            return conversion.GetDistance(p1, p2);
        }

        /// <summary>
        /// Distances the sq.
        /// </summary>
        /// <param name="p1">The p1.</param>
        /// <param name="p2">The p2.</param>
        /// <returns></returns>
        public static double DistanceSq(Lantedor.Geometry.Point2D p1, Lantedor.Geometry.Point2D p2)
        {
            var conversion = new Conversion(p1);
            // Same per-call factor as Distance, taken from p1.
            return conversion.GetDistanceSq(p1, p2);
        }

        /// <summary>
        /// Conveniences the heading.
        /// </summary>
        /// <param name="s">The s.</param>
        /// <returns></returns>
        public static Lantedor.Geolocation.Heading Heading(Lantedor.Geometry.Segment2D s)
        {
            // The segment's From point sets the factor, as in Length and LengthSq.
            var conversion = new Conversion(s.From);
            return conversion.GetHeading(s);
        }

        /// <summary>
        /// Convenience function, notice that this is inefficient if the conversion base is the first point
        /// </summary>
        /// <param name="s">The s.</param>
        /// <returns></returns>
        public static double Length(Lantedor.Geometry.Segment2D s)
        {
            var conversion = new Conversion(s.From);
            return conversion.GetLength(s);
        }

        /// <summary>
        /// Lengths the sq.
        /// </summary>
        /// <param name="s">The s.</param>
        /// <returns></returns>
        public static double LengthSq(Lantedor.Geometry.Segment2D s)
        {
            var conversion = new Conversion(s.From);
            return conversion.GetLengthSq(s);
        }

        /// <summary>
        /// Conversion method from degree to meters.
        /// </summary>
        /// <param name="p">The p.</param>
        /// <returns></returns>
        public Lantedor.Geometry.Point2D DegreeToMeter(Lantedor.Geometry.Point2D p)
        {
            // Scales absolute coordinates, not offsets from the reference point: longitude -73 at
            // a 45° reference becomes about -5.75 million m. Only differences between points
            // converted by the same instance are meaningful distances.
            return new Lantedor.Geometry.Point2D(DegreeToMeterX * p.X, DegreeToMeterY * p.Y);
        }

        /// <summary>
        /// Conversion method from degree to meters
        /// </summary>
        /// <param name="s">The 2D segment to convert</param>
        /// <returns></returns>
        public Lantedor.Geometry.Segment2D DegreeToMeter(Lantedor.Geometry.Segment2D s)
        {
            // Both endpoints use this instance's factor, not one from their own latitude, so
            // accuracy falls as the segment strays from the reference latitude.
            return new Lantedor.Geometry.Segment2D(new Lantedor.Geometry.Point2D(DegreeToMeterX * s.From.X, DegreeToMeterY * s.From.Y),
                                                 new Lantedor.Geometry.Point2D(DegreeToMeterX * s.To.X, DegreeToMeterY * s.To.Y));
        }

        /// <summary>
        /// Degrees to meter.
        /// </summary>
        /// <param name="v">The v.</param>
        /// <returns></returns>
        public Lantedor.Geometry.Vector2D DegreeToMeter(Lantedor.Geometry.Vector2D v)
        {
            return new Lantedor.Geometry.Vector2D(DegreeToMeterX * v.X, DegreeToMeterY * v.Y);
        }

        /// <summary>
        /// Convenience function, measures distance between two points
        /// </summary>
        /// <param name="p1">The p1.</param>
        /// <param name="p2">The p2.</param>
        /// <returns></returns>
        public double GetDistance(Lantedor.Geometry.Point2D p1, Lantedor.Geometry.Point2D p2)
        {
            // Both points are scaled into meters first, because away from the equator a degree of
            // longitude and a degree of latitude differ in length.
            return DegreeToMeter(p1).GetDistance(DegreeToMeter(p2));
        }

        /// <summary>
        /// Convenience function to measure square distance between two points
        /// </summary>
        /// <param name="p1">The p1.</param>
        /// <param name="p2">The p2.</param>
        /// <returns></returns>
        public double GetDistanceSq(Lantedor.Geometry.Point2D p1, Lantedor.Geometry.Point2D p2)
        {
            return DegreeToMeter(p1).GetDistanceSq(DegreeToMeter(p2));
        }

        /// <summary>
        /// Convenience function, heading is from "From" to "To"
        /// </summary>
        /// <param name="s">The s.</param>
        /// <returns></returns>
        public Lantedor.Geolocation.Heading GetHeading(Lantedor.Geometry.Segment2D s)
        {
            // The heading is taken after scaling, because in raw degrees the unequal axis lengths
            // would skew the angle. Example: 1° east and 1° north at 45° becomes 78715 m east and
            // 111133 m north, not an even diagonal.
            return DegreeToMeter(s).Heading;
        }

        /// <summary>
        /// Gets the heading.
        /// </summary>
        /// <param name="v">The v.</param>
        /// <returns></returns>
        public Lantedor.Geolocation.Heading GetHeading(Lantedor.Geometry.Vector2D v)
        {
            return DegreeToMeter(v).Heading;
        }

        /// <summary>
        /// Convenience function, measuers distance of the segment
        /// </summary>
        /// <param name="s">The s.</param>
        /// <returns></returns>
        public double GetLength(Lantedor.Geometry.Segment2D s)
        {
            return DegreeToMeter(s).Length;
        }

        /// <summary>
        /// Gets the length.
        /// </summary>
        /// <param name="v">The v.</param>
        /// <returns></returns>
        public double GetLength(Lantedor.Geometry.Vector2D v)
        {
            return DegreeToMeter(v).Length;
        }

        /// <summary>
        /// Convenience function. Measures the square distance of the segment
        /// </summary>
        /// <param name="s">The s.</param>
        /// <returns></returns>
        public double GetLengthSq(Lantedor.Geometry.Segment2D s)
        {
            return DegreeToMeter(s).LengthSq;
        }

        /// <summary>
        /// Gets the length sq.
        /// </summary>
        /// <param name="v">The v.</param>
        /// <returns></returns>
        public double GetLengthSq(Lantedor.Geometry.Vector2D v)
        {
            return DegreeToMeter(v).LengthSq;
        }

        /// <summary>
        /// Conversion method from meters to degrees
        /// </summary>
        /// <param name="p">The p.</param>
        /// <returns></returns>
        public Lantedor.Geometry.Point2D MeterToDegree(Lantedor.Geometry.Point2D p)
        {
            // Inverse of DegreeToMeter; a round trip gives back the original point, up to
            // rounding, only when both steps use the same instance.
            return new Lantedor.Geometry.Point2D(MeterToDegreeX * p.X, MeterToDegreeY * p.Y);
        }

        /// <summary>
        /// Conversion method from meters to degree
        /// </summary>
        /// <param name="s">The 2D segment to convert</param>
        /// <returns></returns>
        public Lantedor.Geometry.Segment2D MeterToDegree(Lantedor.Geometry.Segment2D s)
        {
            return new Lantedor.Geometry.Segment2D(new Lantedor.Geometry.Point2D(MeterToDegreeX * s.From.X, MeterToDegreeY * s.From.Y),
                                                 new Lantedor.Geometry.Point2D(MeterToDegreeX * s.To.X, MeterToDegreeY * s.To.Y));
        }

        /// <summary>
        /// Conversion from meters to degree.
        /// </summary>
        /// <param name="v">The v.</param>
        /// <returns></returns>
        public Lantedor.Geometry.Vector2D MeterToDegree(Lantedor.Geometry.Vector2D v)
        {
            return new Lantedor.Geometry.Vector2D(MeterToDegreeX * v.X, MeterToDegreeY * v.Y);
        }
    }

    ///<summary>
    /// Class to make an easy to use version for Database management.
    ///</summary>
    public class DatabaseVersion
    {
        /// <summary>
        /// This field and VersionGuid are set only in the constructor, so a DatabaseVersion never
        /// changes after creation.
        /// </summary>
        private readonly DateTime m_datebaseUpdateDate;

        public DateTime DatabaseUpdateDate
        {
            get { return m_datebaseUpdateDate; }
        }

        /// <summary>
        /// Database version associated to the versionCode.
        /// </summary>
        public Guid VersionGuid { get; private set; }

        ///<summary>
        /// Constructor
        ///</summary>
        ///<param name="versionGuid">The Guid associated to the database version.</param>
        ///<param name="pDatabaseUpdateDate">The update date time.</param>
        public DatabaseVersion(Guid versionGuid, DateTime pDatabaseUpdateDate)
        {
            VersionGuid = versionGuid;
            m_datebaseUpdateDate = pDatabaseUpdateDate;
        }
    }
}
