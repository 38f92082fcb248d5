/*
 * Decides whether each candidate unit state is sent to the security center client, throttling by
 * elapsed time, distance travelled and a minimum gap between sends. Process counts every call and
 * skips a candidate when an earlier state was sent and neither the time nor the distance threshold
 * is reached. A candidate that passes is sent only if the stopwatch shows more than the resend
 * delay and a client is given. Each send records the tick moment and the state and restarts the
 * stopwatch, which feeds the checks of the next call. SkipRate reports skipped calls over
 * processed calls.
 */
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Sensors;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.Patroller.Core.Utilities;
using Lantedor.QualaZo.SecurityCenterProxy;

namespace Lantedor.QualaZo.Patroller.Core.Communication.Adapters
{
    public class PositionLimiter
    {
        #region Fields

        private const int DelayBeforeResendingPositionMs = 500;
        private const int MaxPositions = 10;

        /// <summary>
        /// Zero or negative turns the time rule off.
        /// </summary>
        private readonly int m_atLeastEverySeconds;
        /// <summary>
        /// Zero or negative turns the distance rule off.
        /// </summary>
        private readonly double m_atMostEveryMeters;
        private readonly IStopwatch m_lastPositionSentStopwatch;

        /// <summary>
        /// Holds Environment.TickCount milliseconds in a long so it can be shifted below the int
        /// range when the tick count wraps.
        /// </summary>
        private long m_lastMomentTransmitted;
        private UnitState m_lastTransmitteUnitState;

        private long m_numberOfPositionsProcessed;
        private long m_numberOfPositionsSkipped;

        #endregion

        #region Properties

        /// <summary>
        ///     A value skip rate between 0 and 1. Where 0 means no positions are skipped and 1 means all positions are skipped.
        /// </summary>
        public double SkipRate
        {
            get
            {
                if (m_numberOfPositionsProcessed <= 0)
                    return 0;

                // For example, 3 skipped out of 12 processed gives 0.25.
                return 1.0 * m_numberOfPositionsSkipped / m_numberOfPositionsProcessed;
            }
        }

        private bool ShouldConsiderDistance
        {
            get { return m_atMostEveryMeters > 0; }
        }

        private bool ShouldConsiderTime
        {
            get { return m_atLeastEverySeconds > 0; }
        }

        #endregion

        #region Constructors

        public PositionLimiter(int atLeastEverySeconds, double atMostEveryMeters, IStopwatch stopwatch)
        {
            m_atLeastEverySeconds = atLeastEverySeconds;
            m_atMostEveryMeters = atMostEveryMeters;
            // The stopwatch starts here, so even the first candidate is sent only once more than
            // the resend delay has passed since construction.
            m_lastPositionSentStopwatch = stopwatch ?? new SystemStopwatch();
            m_lastPositionSentStopwatch.Start();
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Processes the new unit state and decides if it should be sent or not.
        /// </summary>
        public bool Process(UnitState unitStateCandidate, IPatrollerSecurityCenterClient securityCenterClient)
        {
            m_numberOfPositionsProcessed++;


            if (unitStateCandidate == null)
            {
                m_numberOfPositionsSkipped++;
                return false;
            }
            var now = System.Environment.TickCount;

            // TickCount wraps to negative after about 24.9 days of uptime; shifting the last moment
            // back by one full wrap keeps the elapsed time from going hugely negative and blocking sends.
            if (m_lastMomentTransmitted > now)
            {
                m_lastMomentTransmitted -= 1L << 32;
            }

            // With both thresholds off, every non-null candidate goes straight to the resend delay
            // check.
            if (ShouldConsiderTime || ShouldConsiderDistance)
            {
                // If this is the first unit state, continue.
                if (m_lastTransmitteUnitState != null && !IsTimeElapsed(now) && !IsDistanceTravelled(unitStateCandidate))
                {
                    m_numberOfPositionsSkipped++;
                    return false;
                }
            }

            // Send the new unit state.
            if (IsResendingPositionDelayMet() && securityCenterClient != null)
            {
                securityCenterClient.SendUnitState(unitStateCandidate);
                // Reads the tick count again after the send instead of reusing now.
                m_lastMomentTransmitted = System.Environment.TickCount;
                m_lastTransmitteUnitState = unitStateCandidate;
                // Restarting makes the next resend delay count from this send.
                m_lastPositionSentStopwatch.Restart();
                return true;
            }

            m_numberOfPositionsSkipped++;
            return false;
        }


        private bool IsDistanceTravelled(UnitState unitState)
        {
            if (!ShouldConsiderDistance)
                return false;

            // Short-circuit evaluation in Process calls this only when a state was already sent,
            // so the last state is not null here.
            var distanceInMeter = GpsMeasure.DistanceInMeters(m_lastTransmitteUnitState.Position.Location,
                unitState.Position.Location);

            // With a 50 m threshold, a move of 49.9 m is not enough and 50 m is.
            return distanceInMeter >= m_atMostEveryMeters;
        }

        private bool IsResendingPositionDelayMet()
        {
            // The comparison is strict, so exactly 500 ms is still too soon.
            if (m_lastPositionSentStopwatch.ElapsedMilliseconds > DelayBeforeResendingPositionMs)
            {
                m_lastPositionSentStopwatch?.Stop();
                return true;
            }

            return false;
        }

        private bool IsTimeElapsed(int now)
        {
            if (!ShouldConsiderTime)
                return false;

            var timeSinceLastTransmissionInMs = now - m_lastMomentTransmitted;
            // With 30 seconds configured, the limit is 30000 ms, and 29999 ms elapsed does not
            // qualify.
            return timeSinceLastTransmissionInMs >= m_atLeastEverySeconds * 1000;
        }

        #endregion
    }
}
