using Lantedor.QualaZo.Common.Diagnostics;


namespace Lantedor.QualaZo.Patroller.Core.Devices.Sensors
{
    /// <summary>
    /// This class ensures that the data provide by the Telcom NavBox is adjusted to cancel resets of the accumulator.
    /// It takes the odometry distance in to account, but eventually the gps should take over on the automated parameter recalibration.
    /// </summary>
    public class NavBoxDataSanitizer
    {
        /// <summary>
        /// Posts a warning each time a regression is detected, so a device that keeps resetting
        /// produces one warning per reset.
        /// </summary>
        private readonly IMessageManager m_messageManager;

        /// <summary>
        /// Running total of every backward jump seen so far; it only grows, so later readings are
        /// shifted past every earlier reset.
        /// </summary>
        private double m_distanceCorrection;
        private double m_lastReceivedDistance;

        public NavBoxDataSanitizer(IMessageManager messageManager)
        {
            m_messageManager = messageManager;
        }

        public void SanitizeOdometry(NavBoxData navBoxData)
        {
            // The correction is recomputed from the raw value before it is added, so the stored
            // last value stays raw and uncorrected.
            var distanceDelta = CalculateCummulativeDelta(navBoxData.Distance);

            if (distanceDelta > 0)
            {
                navBoxData.Distance += (long)distanceDelta;
            }
        }

        public void SanitizeOdometry(NavigationData navData)
        {
            var distanceDelta = CalculateCummulativeDelta(navData.Distance);

            if (distanceDelta > 0)
            {
                navData.Distance += (long)distanceDelta;
            }
        }

        public void SanitizeOdometry(Odometry odometry)
        {
            if (odometry.DataType != Odometry.OdometryDataType.ArcLength)
            {
                return;
            }

            var distanceDelta = CalculateCummulativeDelta(odometry.ArcLength);

            if (distanceDelta > 0)
            {
                odometry.AdjustOdometry(distanceDelta);
            }
        }

        /// <summary>
        /// Tracks raw readings across calls. Example: readings 100, 150, 20 give a correction of
        /// 130 on the third call, so 20 is reported as 150.
        /// </summary>
        private double CalculateCummulativeDelta(double odometry)
        {
            var delta = odometry - m_lastReceivedDistance;
            // Stores the raw reading, not the corrected one, so the next delta compares like with
            // like.
            m_lastReceivedDistance = odometry;

            if (delta < 0)
            {
                // Subtracting a negative delta adds the size of the drop to the correction.
                m_distanceCorrection -= delta;
                m_messageManager.PostWarning("Odometry",
                    "Odometry regression detected. Future values will be offset of " +
                    m_distanceCorrection);
            }

            // Returns the total correction, not this call's delta; the callers add it whenever it
            // is positive.
            return m_distanceCorrection;
        }
    }
}
