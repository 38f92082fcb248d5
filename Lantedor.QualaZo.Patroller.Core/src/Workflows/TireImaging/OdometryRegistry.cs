namespace Lantedor.QualaZo.Patroller.Core.Workflows.TireImaging
{
    using Lantedor.QualaZo.Common.Sensors;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Keeps up to 60 recent odometries, newest first, with a cumulative distance that only moves
    /// with the sign of the speed.
    /// </summary>
    internal sealed class OdometryRegistry
    {
        private readonly object m_odometryChangeSyncRoot = new object();
        private readonly TireImagingLogger m_logger;
        /// <summary>
        /// Bounds interpolation history: frames older than the oldest stored odometry cannot be
        /// tagged.
        /// </summary>
        private readonly int m_maxOdometries = 60;

        /// <summary>
        /// List of odometries in descending order (always mind current arc length workaround when filling this list).
        /// </summary>
        private readonly LinkedList<Odometry> m_odometries = new LinkedList<Odometry>();

        /// <summary>
        /// Used to prevent odometry.ArcLengthDistance from resetting itself.
        /// </summary>
        private Odometry m_incrementalOdometry;
        private double m_currentArcLength = Double.NaN;
        private DateTime m_lastReceivedOdometryTimestamp;

        public Odometry CurrentOdometry
        {
            get
            {
                if (!HasCurrentOdometry)
                {
                    return null;
                }

                return m_odometries.First.Value;
            }
        }

        public bool HasCurrentOdometry
        {
            get { return m_odometries.First != null; }
        }

        public bool IsUnitMovingBackward
        {
            // A negative speed means reversing; an empty registry counts as not moving backward.
            get { return HasCurrentOdometry ? CurrentOdometry.Speed < 0 : false; }
        }

        public OdometryRegistry(TireImagingLogger logger)
        {
            m_logger = logger;
        }

        /// <summary>
        /// Calculates odometry (arc length) at timestamp between two consecutive odometries.
        /// </summary>
        public double CalculateOdometry(DateTime timestamp)
        {
            lock (m_odometryChangeSyncRoot)
            {
                var odometryRange = FindConsecutiveOdometries(timestamp);

                var result = 0.0;
                if (odometryRange != null && odometryRange.CanInterpolate)
                {
                    result = odometryRange.InterpolateOdometry(timestamp);
                    // Speed is divided by 3.6, which assumes it is in km/h when the log shows m/s.
                    m_logger.Log($"Interpolating '{timestamp.ToString("HH:mm:ss.ffff")}' from odometry range [{odometryRange.PreviousOdometry.TimeStamp.ToString("HH:mm:ss.ffff")}, {odometryRange.PreviousOdometry.ArcLengthDistance:F3} m at {odometryRange.PreviousOdometry.Speed / 3.6} m/s] - [{odometryRange.CurrentOdometry.TimeStamp.ToString("HH:mm:ss.ffff")}, {odometryRange.CurrentOdometry.ArcLengthDistance:F3} m, at {odometryRange.CurrentOdometry.Speed / 3.6} m/s] returned distance: {result} m");
                }

                return result;
            }
        }

        public bool CanInterpolateOdometry(DateTime timestamp)
        {
            lock (m_odometryChangeSyncRoot)
            {
                var odometryRange = FindConsecutiveOdometries(timestamp);
                if (odometryRange == null)
                {
                    // Nothing is logged when the registry is empty.
                    if (m_odometries.Last != null)
                    {
                        m_logger.Log($"Unable to find an odometry older than {timestamp.ToString("HH:mm:ss.ffff")}. Oldest odometry available is {m_odometries.Last.Value.TimeStamp.ToString("HH:mm:ss.ffff")}. Drop tire image.");
                    }
                    return false;
                }

                // False when the timestamp is newer than every odometry; the frame is then dropped
                // by the caller.
                return odometryRange.CanInterpolate;
            }
        }

        public Odometry UpdateCurrentOdometry(Odometry odometry)
        {
            lock (m_odometryChangeSyncRoot)
            {
                try
                {
                    var adjustedOdometry = AdjustOdometry(odometry);

                    if (!IsAcceptable(adjustedOdometry))
                    {
                        return null;
                    }

                    // Must run before the push so the stationary marker sits between the old stop
                    // and the new movement.
                    InsertNotMovingOdometryIfRestarting();
                    PushNewOdometry(adjustedOdometry);

                    return adjustedOdometry;
                }
                finally
                {
                    // Runs even for rejected odometries, so a later restart marker uses the time
                    // of the last received sample, accepted or not.
                    m_lastReceivedOdometryTimestamp = odometry.TimeStamp;
                }
            }
        }

        /// <summary>
        /// Adjust odometry's distance (arc length). UOIP provides a cumulative arc length, but it re-
        /// adjusts it as the unit goes around curves; this function returns a higher cumulative ark length
        /// to make sure it doesn't adjust back as the unit goes around curves. This is necessary as we
        /// synchronise reads and tire images using a single 'dimension'.
        /// </summary>
        /// <returns>Always a new odometry.</returns>
        /// <remarks>
        /// Some Ambarella units uses cumulative Arc Length Distance, which decreases when the vehicle goes around a curve,
        /// so we may lose some odometry.
        /// </remarks>
        private Odometry AdjustOdometry(Odometry odometry)
        {
            // Init
            if (double.IsNaN(m_currentArcLength))
            {
                m_currentArcLength      = odometry.ArcLengthDistance;
                m_incrementalOdometry   = odometry;
            }

            // The delta is taken against the last raw sample, not the adjusted value, so source
            // resets become relative changes.
            var adjustedDelta = odometry.ArcLengthDistance - m_incrementalOdometry.ArcLengthDistance;
            // A zero speed ignores the raw delta entirely, so drift while stopped does not move
            // the distance.
            if (odometry.Speed > 0)
            {
                m_currentArcLength += adjustedDelta;
            }
            else if (odometry.Speed < 0)
            {
                m_currentArcLength -= adjustedDelta;
            }
            m_incrementalOdometry = odometry;

            // This prevents the speed to be updated if the position hasn't changed (video frame-rate is between 20-30 fps, while the receiving odometry frame rate is 10 fps).
            var speed = (m_odometries.First != null && m_odometries.First.Value.ArcLengthDistance != m_currentArcLength) ? odometry.Speed : 0;

            return new Odometry(odometry.TimeStamp, odometry.Location, odometry.Heading, speed, m_currentArcLength);
        }

        private ConsecutiveOdometries FindConsecutiveOdometries(DateTime timestamp)
        {
            var olderOdometryNode = FindOlderOdometryNode(timestamp);
            if (olderOdometryNode == null)
            {
                return null;
            }
            // Newest first, so the previous node in the list is the next newer odometry.
            var newerOdometry = olderOdometryNode.Previous != null ? olderOdometryNode.Previous.Value : null;
            return new ConsecutiveOdometries(previousOdometry: olderOdometryNode.Value, currentOdometry: newerOdometry);
        }

        private LinkedListNode<Odometry> FindOlderOdometryNode(DateTime timestamp)
        {
            LinkedListNode<Odometry> result = null;

            var candidate = m_odometries.First;
            while (candidate != null)
            {
                // A strict comparison means a frame stamped exactly at an odometry uses the one
                // before it.
                if (candidate.Value.TimeStamp < timestamp)
                {
                    result = candidate;
                    break;
                }

                candidate = candidate.Next;
            }

            return result;
        }

        /// <summary>
        /// Inserts a not moving odometry to help synchronize tire images and reads if restarting (when speed == 0).
        /// </summary>
        private void InsertNotMovingOdometryIfRestarting()
        {
            lock (m_odometryChangeSyncRoot)
            {
                // A stopped last sample is copied at the previous receive time, so a resumed move
                // interpolates from a stationary point instead of across the whole pause.
                bool restarting = m_odometries.First != null && m_odometries.First.Value.Speed == 0;
                if (restarting)
                {
                    var notMovingOdometry = new Odometry(m_lastReceivedOdometryTimestamp, m_odometries.First.Value.Location, m_odometries.First.Value.Heading, m_odometries.First.Value.Speed, m_odometries.First.Value.ArcLengthDistance);
                    PushNewOdometry(notMovingOdometry);
                }
            }
        }

        /// <summary>
        /// Checks if we want to accept an odometry. We don't want duplicated ones.
        /// </summary>
        private bool IsAcceptable(Odometry odometry)
        {
            lock (m_odometryChangeSyncRoot)
            {
                if (m_odometries.First == null)
                {
                    return true;
                }

                // If the odometry has an arc length different from the previous one
                // If the odometry is speed = 0, but only if the previous one isn't moving
                var hasMoved = Math.Round(m_odometries.First.Value.ArcLengthDistance, 1) != Math.Round(odometry.ArcLengthDistance, 1);
                if (hasMoved)
                {
                    return true;
                }
                else if (m_odometries.First.Value.Speed == 0 && odometry.Speed == 0)
                {
                    return false;
                }

                return true;
            }
        }

        private void PushNewOdometry(Odometry newOdometry)
        {
            // Log weird behaviours
            if (m_odometries.Count > 0)
            {
                if (newOdometry.TimeStamp < m_odometries.First.Value.TimeStamp)
                {
                    m_logger.Log("WARNING: Inserting a new odometry older than previous one (time was probably adjusted). Tire image matching may not work temporarily.");
                }

                // Only warns; the odometry is still inserted even when it jumps back more than 100
                // m.
                if (newOdometry.ArcLengthDistance + 100 < m_odometries.First.Value.ArcLengthDistance)
                {
                    m_logger.Log("WARNING: Inserting a new odometry far behind previous one (more than 100 meters). Tire image matching may not work until odometry returns to initial value.");
                }
            }

            // Insert new odometry
            m_odometries.AddFirst(newOdometry);

            // Remove oldest odometry if we have reached full capacity
            if (m_odometries.Count > m_maxOdometries)
            {
                // Drops the oldest entry, which is the tail because new ones go to the head.
                m_odometries.RemoveLast();
            }
        }
    }
}
