using System;
using Lantedor.Geolocation;
using Lantedor.Geometry;

namespace Lantedor.QualaZo.Common.Sensors
{
    /// <summary>
    /// Odometry
    /// </summary>
    [Serializable]
    public sealed class Odometry
    {
        #region Data members
        private readonly double m_arcLengthDistance;
        private readonly double m_speed;
        private readonly DateTime m_timeStamp;
        private Heading m_heading;
        private Point2D m_location;
        #endregion

        /// <summary>
        /// ArcLength distance
        /// </summary>
        public double ArcLengthDistance
        {
            get { return m_arcLengthDistance; }
        }

        /// <summary>
        /// Heading
        /// </summary>
        public Heading Heading
        {
            get { return m_heading; }
        }

        /// <summary>
        /// Location
        /// </summary>
        public Point2D Location
        {
            get { return m_location; }
        }

        /// <summary>
        /// Speed
        /// </summary>
        public double Speed
        {
            get { return m_speed; }
        }

        /// <summary>
        /// Timestamp
        /// </summary>
        public DateTime TimeStamp
        {
            get { return m_timeStamp; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pTimeStamp">Timestamp</param>
        /// <param name="pLocation">Location</param>
        /// <param name="pHeading">Heading</param>
        /// <param name="pSpeed">Speed</param>
        /// <param name="pArcLengthDistance">Arc length distance</param>
        public Odometry(DateTime pTimeStamp, Point2D pLocation, Heading pHeading, double pSpeed, double pArcLengthDistance)
        {
            m_timeStamp = pTimeStamp;
            m_location = pLocation;
            m_heading = pHeading;
            m_speed = pSpeed;
            m_arcLengthDistance = pArcLengthDistance;
        }

        /// <summary>
        /// Determines if two objects are equals
        /// </summary>
        /// <param name="pObject">Object</param>
        /// <returns>True if this and pObject are equal, otherwise false</returns>
        public override bool Equals(object pObject)
        {
            var lOdometry = pObject as Odometry;
            return lOdometry != null
                   && m_location.Equals(lOdometry.m_location)
                   && m_heading.Equals(lOdometry.m_heading)
                   && m_speed == lOdometry.m_speed
                   && m_arcLengthDistance == lOdometry.m_arcLengthDistance;
        }

        /// <summary>
        /// Gets the hash code for this object.
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            return m_location.GetHashCode() 
                ^ m_heading.GetHashCode() 
                ^ m_speed.GetHashCode()
                ^ m_arcLengthDistance.GetHashCode();
        }

        /// <summary>
        /// Produce an interpolation between this and another odometry and a timestamp
        /// </summary>
        /// <param name="pOdometry">Other odometry</param>
        /// <param name="pTimeStamp">New timestamp</param>
        /// <returns>Interpolation between this and the odometry, null if no solution exists</returns>
        public Odometry GetInterpolation(Odometry pOdometry, DateTime pTimeStamp)
        {
            if (pOdometry == null)
            {
                return null;
            }
            double alpha = (pTimeStamp - m_timeStamp).TotalSeconds / (pOdometry.m_timeStamp - m_timeStamp).TotalSeconds;
            if (double.IsNaN(alpha))
            {
                return this;
            }
            if (double.IsInfinity(alpha))
            {
                return null;
            }
            return new Odometry(pTimeStamp, m_location.GetInterpolation(pOdometry.m_location, alpha), m_heading.GetInterpolation(pOdometry.m_heading, alpha), (1 - alpha) * m_speed + alpha * pOdometry.m_speed, (1 - alpha) * m_arcLengthDistance + alpha * pOdometry.m_arcLengthDistance);
        }

        /// <summary>
        /// To string override
        /// </summary>
        /// <returns>String value of this object</returns>
        public override string ToString()
        {
            return string.Format("Timestamp = {0}, Location = {1}, Heading = {2}, Speed = {3}, ArcLengthDistance = {4}", TimeStamp, Location, Heading, Speed, ArcLengthDistance);
        }
    }
}
