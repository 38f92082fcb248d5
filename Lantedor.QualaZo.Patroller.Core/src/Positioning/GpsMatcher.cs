using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Collection;
using Lantedor.QualaZo.Common.Geometry;
using Lantedor.QualaZo.Common.Geolocation;
using Lantedor.QualaZo.Common.Mapping;
using Lantedor.QualaZo.Common.Math;
using Lantedor.QualaZo.Common.Sensors;
using Lantedor.QualaZo.Patroller.Core.Communication;
using Lantedor.Geolocation;
using Lantedor.Geometry;
using System;

namespace Lantedor.QualaZo.Patroller.Core.Positioning
{
    /// <summary>
    /// GPS matcher.
    /// </summary>
    internal class GpsMatcher : IGpsListener, IOdometryListener
    {
        //--------------------------------------------------------------------------------------------------------------
        #region Constants
        /// <summary>
        /// Threshold until the next update.
        /// </summary>
        private const double SettingExpiryDistance = 100.0;

        /// <summary>
        /// Maximum error average.
        /// </summary>
        private const int SettingMaxErrorAverage = 10;

        /// <summary>
        /// Rejection ratio.
        /// </summary>
        private const double SettingMaxRejectionRatio = 0.15;

        /// <summary>
        /// Distance threashold between gps measure.
        /// </summary>
        private const double SettingMinDistanceBetweenGpsPoints = 5;

        /// <summary>
        /// Minimum number of satellites.
        /// </summary>
        private const int SettingMinNumberOfSatellites = 4;

        /// <summary>
        /// Number of points to generate a conversion.
        /// </summary>
        private const int SettingMinNumGpsPoints = 7;

        /// <summary>
        /// Distance until a match is rejected.
        /// </summary>
        private const double SettingMinRejectDistance = 20.0;

        /// <summary>
        /// Minimum spread average
        /// </summary>
        private const int SettingMinSpreadAverage = 100;

        /// <summary>
        /// Minimal distance of the gps path.
        /// </summary>
        private const double SettingReliableOdometryBaseDistance = 300.0;
        #endregion

        //--------------------------------------------------------------------------------------------------------------
        #region Private Instance members
        /// <summary>
        /// Gps queue.
        /// </summary>
        private readonly FixedSizeQueue<GpsMeasure> m_gpsQueue = new FixedSizeQueue<GpsMeasure>(2000, true);

        /// <summary>
        /// Lock object.
        /// </summary>
        private readonly object m_lock = new object();

        /// <summary>
        /// Odometry queue. 
        /// </summary>
        private readonly FixedSizeQueue<Odometry> m_odometryQueue = new FixedSizeQueue<Odometry>(2000, true);

        /// <summary>
        /// Current conversion.
        /// </summary>
        private Conversion m_currentConversion;

        /// <summary>
        /// Speed of data source when last modification occurs.
        /// </summary>
        private double m_currentSpeed;

        /// <summary>
        /// Current transformation.
        /// </summary>
        private LinearTransform2D m_currentTransform;

        /// <summary>
        /// Float distance the gps matcher has travelled since the last gps point, measured in meters. Uses the odometry to
        /// track movement, which is derived from the gps.
        /// </summary>
        private double m_distanceSinceLastGps;

        /// <summary>
        /// Distance tracker to confirm position is current with respect to transformation.
        /// </summary>
        private double m_expiryDistanceCounter;

        /// <summary>
        /// Count of update calls where there are no new gps points.
        /// </summary>
        private int m_noGpsCounter;

        /// <summary>
        /// Number of new points since the last conversion.
        /// </summary>
        private int m_numNewGpsPoints;
        #endregion

        //--------------------------------------------------------------------------------------------------------------
        #region Interface implementation
        /// <summary>
        /// Gets the current calibration factor.
        /// </summary>
        public double OdometryCalibrationFactor
        {
            get
            {
                lock (m_lock)
                    return m_currentTransform == null ? 0 : (m_currentTransform.XAxis.Length + m_currentTransform.YAxis.Length) / 2.0;
            }
        }

        /// <summary>
        /// Gets the position.
        /// </summary>
        /// <value>
        /// The position.
        /// </value>
        public Position Position
        {
            get
            {
                lock (m_lock)
                {
                    if (m_currentTransform == null || m_currentConversion == null || m_odometryQueue == null)
                        return null;

                    var lastOdometry = m_odometryQueue.Last;

                    return lastOdometry == null
                        ? null
                        : new Position(m_currentConversion.MeterToDegree(lastOdometry.Location * m_currentTransform), lastOdometry.Heading * m_currentTransform);
                }
            }
        }
        #endregion

        //--------------------------------------------------------------------------------------------------------------
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public GpsMatcher()
        {
            m_distanceSinceLastGps = SettingMinDistanceBetweenGpsPoints;
        }
        #endregion

        //--------------------------------------------------------------------------------------------------------------
        #region Interface Implementation
        /// <summary>
        /// Compute new gps match.
        /// </summary>
        /// <returns></returns>
        public bool ComputeGpsMatch()
        {
            return ComputeGpsMatch(null);
        }

        /// <summary>
        /// Compute new gps match.
        /// </summary>
        /// <returns></returns>
        public bool ComputeGpsMatch(MapDiagnostics pMapDebugInfo)
        {
            Conversion currentConversion;
            LeastSquareFit leastSquares;

            lock (m_lock)
            {
                var numSkipPoints = NumUnavailableGpsPoints;

                if (m_numNewGpsPoints <= numSkipPoints)
                {
                    m_noGpsCounter++;

                    if (m_noGpsCounter >= 3 && pMapDebugInfo != null)
                        pMapDebugInfo.GpsState = GpsState.NoNewGpsPoints;

                    return false;
                }

                m_noGpsCounter = 0;
                m_numNewGpsPoints = numSkipPoints;

                // Because the conversion will be done on the last gps point let's check if one exists.
                if (m_gpsQueue.Last == null)
                    return false;

                // We will fit the least square on the last gps, because this is where the transformation will be the most reliable.
                var lastGps = m_gpsQueue.Last.Location;
                currentConversion = new Conversion(lastGps);

                // Compute the least square fit all points within a distance threshold.
                var distanceThreshold = SettingReliableOdometryBaseDistance * (1.0 + m_currentSpeed / SettingExpiryDistance);
                leastSquares = GetLeastSquareFit(distanceThreshold, currentConversion, numSkipPoints);
                if (leastSquares == null)
                    return false;
            }

            // Setup parameter for the least square.
            leastSquares.MinRejectDistance = SettingMinRejectDistance;
            leastSquares.MaxRejections = (int)(leastSquares.Count * SettingMaxRejectionRatio);

            // The 'ts' matrix needs to have enough points for the conversion to be reliable.
            if (leastSquares.TotalWeight < SettingMinNumGpsPoints)
            {
                if (pMapDebugInfo != null)
                    pMapDebugInfo.GpsState = GpsState.InsufficientGpsPoints;

                return false;
            }

            // The transform will be null if the ts matrix contains non co-linear points.
            if (leastSquares.Transform == null)
            {
                if (pMapDebugInfo != null)
                    pMapDebugInfo.GpsState = GpsState.DegenerateTransform;

                return false;
            }

            // Reject solution where computed scale factors in the transformation is
            // too big and too small. Typical scale factor should be around 1.
            var scaleFactor = (leastSquares.Transform.XAxis.Length + leastSquares.Transform.YAxis.Length) / 2.0;
            if (scaleFactor <= 0.5 || scaleFactor >= 2)
            {
                if (pMapDebugInfo != null)
                    pMapDebugInfo.GpsState = GpsState.NearDegenerateTransform;

                return false;
            }

            // Reject solution if the current node point is rejected.
            if (leastSquares.GetIsRejected(0))
            {
                if (pMapDebugInfo != null)
                    pMapDebugInfo.GpsState = GpsState.LastGpsPointRejected;

                return false;
            }

            // Reject solution if average distance between node points and fit transform is too important.
            if (leastSquares.ErrorAverage > SettingMaxErrorAverage)
            {
                if (pMapDebugInfo != null)
                    pMapDebugInfo.GpsState = GpsState.ErrorAverageTooLarge;

                return false;
            }

            // Reject solution if the average spread is to small.
            if (leastSquares.SpreadAverage < SettingMinSpreadAverage)
            {
                if (pMapDebugInfo != null)
                    pMapDebugInfo.GpsState = GpsState.SpreadAverageTooSmall;

                return false;
            }

            // Reject solution if the current point is not good enough.
            if (leastSquares.GetPointError(0) > SettingMaxErrorAverage)
            {
                if (pMapDebugInfo != null)
                    pMapDebugInfo.GpsState = GpsState.LastGpsErrorTooLarge;

                return false;
            }

            if (pMapDebugInfo != null)
                pMapDebugInfo.GpsState = GpsState.GoodGps;

            //
            // Only do the assignment when we're sure the conversion is reliable.
            //

            lock (m_lock)
            {
                m_expiryDistanceCounter = 0;
                m_currentTransform = leastSquares.Transform;
                m_currentConversion = currentConversion;
                return true;
            }
        }

        /// <summary>
        /// Gets the position.
        /// </summary>
        /// <param name="pOdometry">The odometry.</param>
        /// <returns></returns>
        public Position GetPosition(Odometry pOdometry)
        {
            lock (m_lock)
            {
                if (m_currentTransform == null || m_currentConversion == null)
                    return null;

                return pOdometry == null
                    ? null
                    : new Position(m_currentConversion.MeterToDegree(pOdometry.Location * m_currentTransform), pOdometry.Heading * m_currentTransform)
                    {
                        Timestamp = pOdometry.TimeStamp
                    };
            }
        }

        /// <summary>
        /// Called when [gps changed].
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="e">The <see cref="GpsEventArgs" /> instance containing the event data.</param>
        public void HandleGpsChanged(IGpsProvider source, GpsEventArgs e)
        {
            // Validate if there is a need to go further.
            if (e == null || e.Gps == null)
                return;

            // To prevent being flooded by newly received points.
            lock (m_lock)
            {
                // Check if the gps are the same.
                if (e.Gps.Equals(m_gpsQueue.Last))
                    return;

                // Check if the number of satellites is reliable (less than 4 and we don't
                // consider it reliable).
                if (e.Gps.NumSatellites < SettingMinNumberOfSatellites)
                    return;

                /*
                 * Fix: 99669
                 * 
                 * When the patroller is parked, the vehicle may have moved between different points. This is
                 * generally due to inaccuracies in the gps, and it should be ignored.
                 */
                if (m_distanceSinceLastGps < SettingMinDistanceBetweenGpsPoints && m_currentSpeed < 30)
                    return;

                m_gpsQueue.Enqueue(e.Gps);
                m_distanceSinceLastGps = 0.0d;
                m_numNewGpsPoints++;
            }
        }

        /// <summary>
        /// Called when [odometry changed].
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="e">The <see cref="OdometryEventArgs" /> instance containing the event data.</param>
        public void HandleOdometryChanged(IOdometryProvider source, OdometryEventArgs e)
        {
            // Validate if there is a need to go further.
            if (e == null || e.Odometry == null)
                return;

            // To prevent being flooded by newly received points.
            lock (m_lock)
            {
                // Check if the odometry are the same.
                if (e.Odometry.Equals(m_odometryQueue.Last))
                    return;

                // Update total distance traveled from last gps point.
                if (m_odometryQueue.Last != null)
                {
                    var distance = Math.Abs(e.Odometry.ArcLengthDistance - m_odometryQueue.Last.ArcLengthDistance);
                    m_distanceSinceLastGps += distance;
                    m_expiryDistanceCounter += distance;
                }

                m_odometryQueue.Enqueue(e.Odometry);
                m_currentSpeed = e.Odometry.Speed;

                if (m_expiryDistanceCounter <= SettingExpiryDistance)
                    return;

                // When it reach 100 the transformation of the odometer does not apply, we
                // need to compute a new one
                m_currentTransform = null;
                m_currentConversion = null;
            }
        }
        #endregion

        //--------------------------------------------------------------------------------------------------------------
        #region Private Methods
        /// <summary>
        /// Gets the least square fit.
        /// </summary>
        /// <param name="pDistanceThreshold">The distance threshold.</param>
        /// <param name="pConversion">The conversion.</param>
        /// <param name="pNumSkip">The num skip.</param>
        /// <returns></returns>
        private LeastSquareFit GetLeastSquareFit(double pDistanceThreshold, Conversion pConversion, int pNumSkip)
        {
            // Validate if there is a need to go further.
            if (m_odometryQueue == null || m_odometryQueue.Last == null || pConversion == null)
                return null;

            var leastSquareFit = new LeastSquareFit();
            var lastDistance = m_odometryQueue.Last.ArcLengthDistance;

            // Skip the gps points that are not yet integrated in the odometer.
            var hintIndex = 0;
            for (int i = pNumSkip, size = m_gpsQueue.Count; i < size; i++)
            {
                var gpsPoint = m_gpsQueue.PeekFromLast(i);

                // Because we are walking back in time we check the validity of the entry first.
                if (gpsPoint == null)
                    break;

                // Get the distance corresponding to the odometry.
                var odometryPoint = GetOdometryFromTimeStamp(gpsPoint.TimeStamp, ref hintIndex);
                if (odometryPoint == null)
                    break;

                var weight = 1 - System.Math.Abs(lastDistance - odometryPoint.ArcLengthDistance) / pDistanceThreshold;
                if (weight <= 0)
                    break;

                leastSquareFit.Add(odometryPoint.Location, pConversion.DegreeToMeter(gpsPoint.Location), weight);
            }
            return leastSquareFit;
        }

        /// <summary>
        /// Gets the number of most recent gps points that are newer than the last odometry measure.
        /// </summary>
        private int NumUnavailableGpsPoints
        {
            get
            {
                if (m_odometryQueue == null || m_odometryQueue.Last == null)
                    return m_gpsQueue.Count;

                var odometerTimestamp = m_odometryQueue.Last.TimeStamp;

                // Since the gps is the source, all gps points that occur after the last odometer measurement cannot be used
                // for a transformation, until the odometer is triggered again.
                int numSkipPoints = 0;
                for (int i = 0, size = m_gpsQueue.Count; i < size; ++i)
                {
                    var gpsPoint = m_gpsQueue.PeekFromLast(i);
                    if (gpsPoint == null || gpsPoint.TimeStamp <= odometerTimestamp)
                        break;
                    ++numSkipPoints;
                }
                return numSkipPoints;
            }
        }

        /// <summary>
        /// Gets the odometry from time stamp.
        /// </summary>
        /// <param name="pTimeStamp">The time stamp.</param>
        /// <param name="pHintIndex">Index of the p hint.</param>
        /// <returns></returns>
        private Odometry GetOdometryFromTimeStamp(DateTime pTimeStamp, ref int pHintIndex)
        {
            // Validate if there is a need to go further.
            if (pHintIndex < 0)
                pHintIndex = 0;

            if (pHintIndex >= m_odometryQueue.Count)
                pHintIndex = m_odometryQueue.Count - 1;

            var odometry = m_odometryQueue.PeekFromLast(pHintIndex);

            if (odometry == null)
                return null;

            // Get the position of the odometry at the time the gps was taken.
            if (odometry.TimeStamp >= pTimeStamp)
            {
                // Go backward.
                while (odometry.TimeStamp >= pTimeStamp)
                {
                    odometry = m_odometryQueue.PeekFromLast(++pHintIndex);

                    if (odometry == null)
                        return null;
                }

                // Get interpolated position.
                return odometry.GetInterpolation(m_odometryQueue.PeekFromLast(pHintIndex - 1), pTimeStamp);
            }

            // Go forward
            while (odometry.TimeStamp < pTimeStamp)
            {
                odometry = m_odometryQueue.PeekFromLast(--pHintIndex);

                if (odometry == null)
                    return null;
            }

            // Get interpolated position.
            return odometry.GetInterpolation(m_odometryQueue.PeekFromLast(pHintIndex + 1), pTimeStamp);
        }
        #endregion
    }
}
