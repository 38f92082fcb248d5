namespace Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    /// <summary>
    /// Watch a timing sequence and detects when timings are not consistent.
    /// </summary>
    public class EventTimingWatcher
    {
        /// <summary>
        /// Called when two consecutive events are occurring closer then expected.
        /// </summary>
        public event ActualVsExpectedEventDelegate ExpectedPeriodBelowAverage;

        /// <summary>
        /// Called when two consecutive events are occurring more than twice beyond the longest expected.
        /// </summary>
        public event ActualVsExpectedEventDelegate ExpectedPeriodExceeded;

        /// <summary>
        /// Called when the average period is more (or less) than 10% off the expected values.
        /// </summary>
        public event ActualVsExpectedEventDelegate UnexpectedPeriodAverage;

        /// <summary>
        /// Called when an end event occurs much later than expected after a start event.
        /// </summary>
        public event ActualVsExpectedEventDelegate ExpectedDurationExceeded;

        /// <summary>
        /// Called when the wall clock and internal clock adavanced at a diverging rate.
        /// </summary>
        public event ClockDriftedDelegate ClockDrifted;

        /// <summary>
        /// Called when the delta between the internal clock and the wall clock has changed.
        /// </summary>
        public event ClockOffsetChangedDelegate ClockOffsetChanged;

        /// <summary>
        /// Event details with expected and actual timings.
        /// </summary>
        public delegate void ActualVsExpectedEventDelegate(string eventName, int expected, int actualValue);

        /// <summary>
        /// Called when the clock has drifted from the expected values.
        /// </summary>
        /// <param name="clockElapsed">The time delta from wall clock.</param>
        /// <param name="tickElapsed">The time delta from cpu ticks.</param>
        public delegate void ClockDriftedDelegate(int clockElapsed, int tickElapsed);

        /// <summary>
        /// Called when the difference between the wall clock and internal clock has changed.
        /// </summary>
        /// <param name="oldOffset">Deprecated offset.</param>
        /// <param name="newOffset">The new difference between wall clock and internal clock.</param>
        /// <param name="stopwatch">Value of internal clock.</param>
        /// <param name="wallClock">Value of wall clock.</param>
        public delegate void ClockOffsetChangedDelegate(long oldOffset, long newOffset, long stopwatch, DateTimeOffset wallClock);

        /// <summary>
        /// Periods and durations are in milliseconds. A period of 0 or less turns off the too-late
        /// and too-soon checks, and a duration of 0 or less turns off the duration check. A null
        /// name gets a process-wide sequence number.
        /// </summary>
        public EventTimingWatcher(string eventName, int expectedPeriod, int expectedDuration)
        {
            m_eventName = eventName ?? $"Operation #{++s_operationNumber}";
            m_expectedPeriod = expectedPeriod;
            m_expectedDuration = expectedDuration;
            // Allows 5% slack before reporting an overlong duration; for example, an expected 200
            // ms gives a limit of 210 ms.
            m_maxDuration = (int)(m_expectedDuration * 1.05);
            m_stopwatch.Start();
            // The stopwatch and the wall clock are sampled together so their later offsets can be
            // compared from a common origin.
            m_originMs = m_stopwatch.ElapsedMilliseconds;
            m_originTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Starts a new event operation.
        /// </summary>
        public void Start()
        {
            // Only a start after End (which sets -1) is accepted; a second Start before End is
            // ignored so it cannot shorten the measured duration.
            if (m_startMs >= 0)
            {
                return;
            }

            m_startMs = m_stopwatch.ElapsedMilliseconds;
            m_startTime = DateTime.UtcNow;

            var period = m_startMs - m_previousStartMs;
            var internalOffset = m_startMs - m_originMs;
            var wallClockOffset = m_startTime - m_originTime;
            // A positive value means the stopwatch ran ahead of the wall clock since construction;
            // for example, 10 000 ms internal against 9 950 ms wall gives 50.
            var clockDelta = internalOffset - (long)wallClockOffset.TotalMilliseconds;

            // The offset is reported only when it moves by more than one expected period, which
            // keeps normal jitter out of the log.
            if (Math.Abs(clockDelta - m_lastClockOffet) > m_expectedPeriod)
            {
                ClockOffsetChanged?.Invoke(m_lastClockOffet, clockDelta, m_startMs, m_startTime);
                m_lastClockOffet = clockDelta;
            }

            // The first start has no previous start, so no period or drift can be computed yet.
            if (m_previousStartMs >= 0)
            {
                // Compares this offset with the one from the previous start; a change of more than
                // 3 ms between two starts counts as drift.
                if (!HaveClockAdvancedSimilarly((int)m_clockDelta, (int)clockDelta))
                {
                    ClockDrifted?.Invoke((int)wallClockOffset.TotalMilliseconds, (int)internalOffset);
                }

                m_lastPeriods.Add((int)period);
                // Keeps a sliding window of the last 60 periods for the average.
                if (m_lastPeriods.Count > 60)
                {
                    m_lastPeriods.RemoveAt(0);
                }

                var shortTermAverage = ShortTermAverage();

                // Reports when the window average is more than 10% from the expected period; for
                // example, expected 100 ms and an average of 115 ms is reported.
                if (Math.Abs(shortTermAverage - m_expectedPeriod) > m_expectedPeriod * .1)
                {
                    UnexpectedPeriodAverage?.Invoke(m_eventName, m_expectedPeriod, shortTermAverage);
                }

                var maxExpectedPeriod = shortTermAverage * 2;
                // A gap counts as late only if it exceeds both the expected period and twice the
                // recent average.
                if (m_expectedPeriod > 0 && period > m_expectedPeriod && period > maxExpectedPeriod)
                {
                    ExpectedPeriodExceeded?.Invoke(m_eventName, m_expectedPeriod, (int)period);
                }

                var minExpectedPeriod = shortTermAverage / 2;
                // A gap shorter than half the recent average counts as too soon.
                if (m_expectedPeriod > 0 && period < minExpectedPeriod)
                {
                    ExpectedPeriodBelowAverage?.Invoke(m_eventName, m_expectedPeriod, (int)period);
                }
            }

            // Saved only after the checks, so the next start compares against this one.
            m_previousStartMs = m_startMs;
            m_clockDelta = clockDelta;
        }

        /// <summary>
        /// Gets the time elapsed, in milliseconds, since a <seealso cref="Start"/> event occurred.
        /// </summary>
        /// <returns>The duration since an event was started, or 0 if no event is in progress.</returns>
        public long Elapsed()
        {
            // A start is pending whenever m_startMs is not -1, so this returns 0 only before the
            // first Start or after End.
            if (m_startMs < 0)
            {
                return 0;
            }

            return m_stopwatch.ElapsedMilliseconds - m_startMs;
        }

        /// <summary>
        /// Ends an event opreation.
        /// </summary>
        /// <returns>How long the opreation lasted in milliseconds.</returns>
        public long End()
        {
            // This is computed but not used afterwards.
            var wallClockOffset = DateTime.UtcNow - m_startTime;
            var duration = Elapsed();

            // End event.
            m_startMs = -1;

            if (m_expectedDuration > 0 && duration > m_maxDuration)
            {
                ExpectedDurationExceeded?.Invoke(m_eventName, m_expectedDuration, (int)duration);
            }

            return duration;
        }

        /// <summary>
        /// Checks whether a given clock has run for the same duration since this method was last called.
        /// </summary>
        /// <param name="otherClock">Clock to follow compared to wall clock.</param>
        public void Follow(DateTime otherClock)
        {
            // The first call only records a baseline, because m_previousClock is still MinValue.
            var wallClock = DateTime.UtcNow;
            var wallClockDelta = (long)(wallClock - m_previousWallClock).TotalMilliseconds;
            var otherClockDelta = (long)(otherClock - m_previousClock).TotalMilliseconds;

            if (m_previousClock != DateTime.MinValue)
            {
                var diff = Math.Abs(otherClockDelta - wallClockDelta);
                // Differences of up to 10 ms between the two clocks' advances are tolerated.
                if (diff > 10)
                {
                    ClockDrifted?.Invoke((int)wallClockDelta, (int)otherClockDelta);
                }
            }

            m_previousWallClock = wallClock;
            m_previousClock = otherClock;
        }

        private bool HaveClockAdvancedSimilarly(long previousDelta, long currentDelta)
        {
            var clockDrift = currentDelta - previousDelta;
            return Math.Abs(clockDrift) <= 3;
        }

        /// <summary>
        /// Integer division truncates; for example, periods of 100 and 101 average to 100. It is
        /// called only after at least one period is added, so the count is never zero.
        /// </summary>
        private int ShortTermAverage()
        {
            var sum = 0;
            m_lastPeriods.ForEach(d => sum += d);
            return sum / m_lastPeriods.Count;
        }

        private static int s_operationNumber;

        private readonly Stopwatch m_stopwatch = new Stopwatch();
        private string m_eventName;
        private int m_expectedPeriod;
        private int m_expectedDuration;
        private readonly int m_maxDuration;
        private DateTimeOffset m_startTime = DateTimeOffset.MinValue;
        private long m_previousStartMs = -1;
        private long m_startMs = -1;
        private readonly List<int> m_lastPeriods = new List<int>();

        // For clock monitoring/verification.
        private DateTime m_previousClock = DateTime.MinValue;
        private DateTime m_previousWallClock = DateTime.MinValue;
        private long m_lastClockOffet;
        private readonly long m_originMs;
        private readonly DateTime m_originTime;

        // Initial empty value to avoid false positive.
        private long m_clockDelta = long.MinValue;
    }
}
