/*
 * Turns timing anomalies raised by EventTimingWatcher into messages posted under the
 * "TimingEvents" source. The constructor hands the name and expected timings to the base watcher.
 * Only when context-image debug logs are enabled does it attach one handler to each of the
 * watcher's six events. Those handlers then run synchronously inside the watcher's Start, End and
 * Follow calls.
 */
namespace Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow
{
    using System;
    using Lantedor.QualaZo.Common.Diagnostics;
    using Lantedor.QualaZo.Configuration;

    /// <summary>
    /// Event logger specialised for monitoring and logging event timing problems.
    /// </summary>
    public class EventTimingLogger : EventTimingWatcher, IDisposable
    {
        /// <summary>
        /// May be null; each handler uses a null-conditional call, so with no manager every message
        /// is dropped.
        /// </summary>
        private readonly IMessageManager m_messageManager;
        private readonly string m_source = "TimingEvents";

        /// <summary>
        /// Initializes a new instance of <see cref="EventTimingLogger"/> class.
        /// </summary>
        /// <param name="name">Name of the event operation being monitored.</param>
        /// <param name="expectedFrequency">The expected event frequency in milliseconds.</param>
        /// <param name="expectedDuration">Th expected event duration in milliseconds.</param>
        /// <param name="messageManager">The message manager to use.</param>
        public EventTimingLogger(string name, int expectedFrequency, int expectedDuration, IMessageManager messageManager)
            : base(name, expectedFrequency, expectedDuration)
        {
            m_messageManager = messageManager;

            // Read once here, so changing the setting later has no effect on an existing instance.
            if (SettingsManager.SettingEnableContextImagesDebugLogs)
            {
                ExpectedDurationExceeded += EventTimingLogger_ExpectedDurationExceeded;
                ExpectedPeriodBelowAverage += EventTimingLogger_ExpectedPeriodBelowAverage;
                ExpectedPeriodExceeded += EventTimingLogger_ExpectedPeriodExceeded;
                UnexpectedPeriodAverage += EventTimingLogger_UnexpectedPeriodAverage;
                ClockDrifted += EventTimingLogger_ClockDrifted;
                ClockOffsetChanged += EventTimingLogger_ClockOffsetChanged;
            }
        }

        /// <summary>
        /// Detaching a handler that was never attached is a no-op for C# events, so this also works
        /// when debug logging was off.
        /// </summary>
        public void Dispose()
        {
            ExpectedDurationExceeded -= EventTimingLogger_ExpectedDurationExceeded;
            ExpectedPeriodBelowAverage -= EventTimingLogger_ExpectedPeriodBelowAverage;
            ExpectedPeriodExceeded -= EventTimingLogger_ExpectedPeriodExceeded;
            UnexpectedPeriodAverage -= EventTimingLogger_UnexpectedPeriodAverage;
            ClockDrifted -= EventTimingLogger_ClockDrifted;
            ClockOffsetChanged -= EventTimingLogger_ClockOffsetChanged;
        }

        /// <summary>
        /// The first argument is wall-clock milliseconds. When raised from Start, both values are
        /// elapsed since construction; when raised from Follow, both are deltas since the previous
        /// call.
        /// </summary>
        private void EventTimingLogger_ClockDrifted(int clockElapsed, int tickElapsed)
        {
            m_messageManager?.PostWarning(m_source, $"Clock desynchronization detected. Wall clock varied of {clockElapsed}ms while tick count augmented of {tickElapsed}ms");
        }

        /// <summary>
        /// Raised when the gap since the previous start exceeds both the expected period and twice
        /// the short-term average, e.g. expected 1000, average 1000, gap 2500.
        /// </summary>
        private void EventTimingLogger_ExpectedPeriodExceeded(string eventName, int expected, int actualValue)
        {
            m_messageManager?.PostInfo(m_source, $"Operation '{eventName}' happened TOO LATE after {actualValue}ms (expected: {expected}ms)");
        }

        private void EventTimingLogger_ExpectedPeriodBelowAverage(string eventName, int expected, int actualValue)
        {
            m_messageManager?.PostInfo(m_source, $"Operation '{eventName}' happened TOO SOON after only {actualValue}ms (expected: {expected}ms)");
        }

        /// <summary>
        /// Raised from End above 105% of the expected duration: expected 200 gives a limit of 210,
        /// so 211 ms triggers it.
        /// </summary>
        private void EventTimingLogger_ExpectedDurationExceeded(string eventName, int expected, int actualValue)
        {
            m_messageManager?.PostWarning(m_source, $"Operation '{eventName}' took longer to complete ({actualValue}ms) than expected ({expected}ms)");
        }

        /// <summary>
        /// actualValue is the integer mean of at most the last 60 periods, reported when it is more
        /// than 10% off the expected period.
        /// </summary>
        private void EventTimingLogger_UnexpectedPeriodAverage(string eventName, int expected, int actualValue)
        {
            m_messageManager?.PostWarning(m_source, $"Operation '{eventName}' happened in average every {actualValue}ms (expected: {expected}ms)");
        }

        private void EventTimingLogger_ClockOffsetChanged(long oldOffset, long newOffset, long stopwatch, DateTimeOffset wallClock)
        {
            m_messageManager?.PostInfo(m_source, $"Time difference between wall clock and internal clock changed from '{oldOffset}' to '{newOffset}' ms. Wallclock='{wallClock:yyyy-MM-dd HH:mm:ss.fff}', Stopwatch='{stopwatch}'");
        }
    }
}
