/*
 * Pairs an older and a newer odometry and linearly interpolates the arc length at a time between
 * them. OdometryRegistry builds each pair from the newest odometry strictly older than a timestamp
 * and the entry after it, where that newer entry may be null.
 */
namespace Lantedor.QualaZo.Patroller.Core.Workflows.TireImaging
{
    using Lantedor.QualaZo.Common.Sensors;
    using System;

    internal sealed class ConsecutiveOdometries
    {
        private readonly Odometry m_currentOdometry;
        private readonly Odometry m_previousOdometry;

        /// <summary>
        /// Whether or not the time stamp can be extrapolated (not interpolated).
        /// </summary>
        public bool CanExtrapolate
        {
            // This is true whenever the older odometry exists, even when there is no newer one.
            get { return m_previousOdometry != null; }
        }

        public bool CanInterpolate
        {
            get { return m_currentOdometry != null && m_previousOdometry != null; }
        }

        public Odometry CurrentOdometry
        {
            get { return m_currentOdometry; }
        }

        public Odometry PreviousOdometry
        {
            get { return m_previousOdometry; }
        }

        public ConsecutiveOdometries(Odometry previousOdometry, Odometry currentOdometry)
        {
            m_previousOdometry = previousOdometry;
            m_currentOdometry = currentOdometry;
        }

        /// <summary>
        /// Calculates arc length for timestamp between two odometries.
        /// </summary>
        public double InterpolateOdometry(DateTime timestamp)
        {
            if (!CanInterpolate)
            {
                // Returns 0 when either odometry is missing, so a 0 result cannot be told apart
                // from a real zero arc length without checking CanInterpolate.
                return 0;
            }

            if (timestamp < m_previousOdometry.TimeStamp || timestamp > m_currentOdometry.TimeStamp)
            {
                throw new ArgumentOutOfRangeException("timestamp", "Timestamp does not fall within the range");
            }

            var deltaTime = m_currentOdometry.TimeStamp.Subtract(m_previousOdometry.TimeStamp).TotalSeconds;
            // Identical timestamps would divide by zero, so the previous arc length is returned instead.
            if (deltaTime == 0)
            {
                return m_previousOdometry.ArcLengthDistance;
            }
            var deltaDistance = m_currentOdometry.ArcLengthDistance - m_previousOdometry.ArcLengthDistance;
            var deltaTic = timestamp.Subtract(m_previousOdometry.TimeStamp).TotalSeconds;
            // For example, with 100 m at t and 110 m at t + 0.5 s, a timestamp of t + 0.2 s gives
            // 100 + 0.2 * 10 / 0.5 = 104 m.
            return m_previousOdometry.ArcLengthDistance + (deltaTic * deltaDistance) / deltaTime;
        }
    }
}
