using System;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.Geolocation;
using Lantedor.Geometry;

namespace Lantedor.QualaZo.Common.Sensors
{
    /// <summary>
    /// Serializable GPS measure
    /// </summary>
    [Serializable]
    public sealed class GpsMeasure
    {
        #region Data members
        private long m_arcLengthdistance;
        private readonly DateTime m_timeStamp;
        private Heading m_heading;
        private Point2D m_location;
        #endregion

        /// <summary>
        /// Accumulated traveled distance based on the road network vector position and the location.
        /// </summary>
        public long ArcLengthDistance
        {
            get { return m_arcLengthdistance; }
            set { m_arcLengthdistance = value; }
        }

        /// <summary>
        /// Accuracy of location measure
        /// </summary>
        public NavDoP DoP { get; set; }

        /// <summary>
        /// Heading of measure
        /// </summary>
        public Heading Heading
        {
            get { return m_heading; }
            set { m_heading = value; }
        }

        /// <summary>
        /// Location of measure
        /// </summary>
        public Point2D Location
        {
            get { return m_location; }
        }

        /// <summary>
        /// Number of contributing satellites, can be null if data is not available.
        /// </summary>
        public int? NumSatellites { get; private set; }

        /// <summary>
        /// Current speed in km/h
        /// </summary>
        public double Speed { get; private set; }

        /// <summary>
        /// TimeStamp of measure
        /// </summary>
        public DateTime TimeStamp
        {
            get { return m_timeStamp; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="timeStamp">Time of measure (UTC)</param>
        /// <param name="location">Location of measure</param>
        /// <param name="heading">Heading of measure</param>
        /// <param name="speed">Speed in km/h</param>
        /// <param name="numSatellites">Number of Satellites contributing to measure, or null</param>
        /// <param name="arcLengthDistance">Accumulated distance based on the road vector and location in meters.</param>
        /// <param name="dop">Accuracy measure</param>
        public GpsMeasure(DateTime timeStamp, Point2D location, Heading heading, double speed, int? numSatellites, long arcLengthDistance, NavDoP dop = null)
        {
            m_timeStamp = timeStamp;
            m_location = location;
            m_heading = heading;
            m_arcLengthdistance = arcLengthDistance;
            Speed = speed;
            NumSatellites = numSatellites;
            DoP = dop;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="original">Measure to copy</param>
        public GpsMeasure(GpsMeasure original)
        {
            // Shallow copy is enough
            m_arcLengthdistance = original.m_arcLengthdistance;
            m_timeStamp = original.m_timeStamp;
            m_location = original.m_location;
            m_heading = original.m_heading;
            Speed = original.Speed;
            NumSatellites = original.NumSatellites;
            DoP = original.DoP;
        }

        /// <summary>
        /// Compute the distance between two Points using the spherical law of cosines
        /// </summary>
        /// <param name="p1">Point 1</param>
        /// <param name="p2">Point 2</param>
        /// <returns>Distance in meters</returns>
        public static double DistanceInMeters(Point2D p1, Point2D p2)
        {
            var longitudeDifference = p1.X - p2.X;
            var dist = System.Math.Sin(Deg2rad(p1.Y)) * System.Math.Sin(Deg2rad(p2.Y)) + System.Math.Cos(Deg2rad(p1.Y)) * System.Math.Cos(Deg2rad(p2.Y)) * System.Math.Cos(Deg2rad(longitudeDifference));
            dist = System.Math.Acos(dist);
            dist = dist / System.Math.PI * 180;
            dist = dist * 60 * 1.1515 * 1.609344 * 1000;
            return dist;
        }

        /// <summary>
        /// Determines if two objects are equals
        /// </summary>
        /// <param name="pObject">Object</param>
        /// <returns>True if this and pObject are equal, otherwise false</returns>
        public override bool Equals(object pObject)
        {
            var measure = pObject as GpsMeasure; // has to have the ArcLengthDistance compared as it is "important"
            return measure != null
                && m_location.Equals(measure.m_location)
                && m_heading.Equals(measure.m_heading)
                && Speed == measure.Speed
                && NumSatellites == measure.NumSatellites
                && measure.ArcLengthDistance == m_arcLengthdistance;
        }

        /// <summary>
        /// Gets the hash code for this object.
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            return m_location.GetHashCode();
        }

        /// <summary>
        /// Converts angle in degree to rad
        /// </summary>
        /// <param name="pDeg">Angle in degree</param>
        /// <returns>Angle in rad</returns>
        private static double Deg2rad(double pDeg)
        {
            return (pDeg * System.Math.PI) / 180.0;
        }
    }
}
