using System;
using Lantedor.QualaZo.Common.Infrastructure.Interfaces;
using Lantedor.QualaZo.Patroller.Core.Utilities;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Sensors.Ip
{
    public sealed class GnssTimeParser
    {
        private readonly IDateTimeProvider m_dateTimeProvider;
        private readonly IStopwatch m_midnightStopwatch;
        /// <summary>
        /// Half a day is 43,200,000 ms; jumps larger than this are treated as a date error around
        /// midnight.
        /// </summary>
        private readonly long HalfDayMs = (long)TimeSpan.FromDays(0.5).TotalMilliseconds;
        /// <summary>
        /// Starts at MinValue, so the first parsed time is a huge jump; it is shifted only if the
        /// stopwatch is already running.
        /// </summary>
        private DateTime m_lastValidDateTime = DateTime.MinValue;

        public GnssTimeParser(IDateTimeProvider dateTimeProvider, IStopwatch midnightStopwatch)
        {
            m_dateTimeProvider = dateTimeProvider;
            m_midnightStopwatch = midnightStopwatch;
        }

        public DateTime ParseGnssDateTime(byte[] payload)
        {
            DateTime now = m_dateTimeProvider.GetUtcNowDateTime();
            var hours = payload[4];
            var minutes = payload[5];
            var seconds = payload[6];
            var nanoseconds = BitConverter.ToInt32(payload, 7);
            // Integer division truncates; for example, 875,000,000 ns becomes 875 ms. A negative
            // fraction gives negative milliseconds.
            var milliseconds = nanoseconds / 1000000;

            // Although the NAV-PVT message has a date, a trailing 125 milliseconds offset (n x 0.125s) can cause it to change from 23:59:59.875 to 00:00:00, therefore we ignore the date and repair it.
            DateTime assembledTime = now.Date
                .Add(new TimeSpan(hours, minutes, seconds))
                .AddMilliseconds(milliseconds);

            return CorrectAssembledTime(assembledTime);
        }

        private DateTime CorrectAssembledTime(DateTime gnss)
        {
            gnss = CorrectMidnightShift(gnss);

            // Every result, shifted or not, becomes the reference for the next packet.
            m_lastValidDateTime = gnss;
            return gnss;
        }

        private DateTime CorrectMidnightShift(DateTime gnss)
        {
            long elapsedMs = Math.Abs((long)(m_lastValidDateTime - gnss).TotalMilliseconds);
            long msSinceMidnight = m_midnightStopwatch.ElapsedMilliseconds;

            // A shift is considered only if the previous packet came less than 1.1 half-days
            // (about 13.2 h) ago, measured by the stopwatch restarted on each call.
            if (m_midnightStopwatch.IsRunning &&
                (elapsedMs > HalfDayMs) &&
                msSinceMidnight < HalfDayMs * 1.1)
            {
                DateTime original = gnss;

                // If the time was before midnight
                if (m_lastValidDateTime > gnss)
                {
                    // Night switch. We are passing over midnight, the time should now be after midnight, so add a day.
                    gnss = gnss.AddDays(1);
                }
                // If the time was after midnight
                else
                {
                    // Day switch. 
                    gnss = gnss.AddDays(-1);
                }

                // Check that the time travel was reversed (meaning that we did indeed shifted the time the right way.)
                long postMidnightShiftElapsedMs = Math.Abs((long)(m_lastValidDateTime - gnss).TotalMilliseconds);
                // Keeps whichever date lies closer to the previous time: a last time of 23:59:59.9
                // and a parsed time of 00:00:00.1 on the same date differ by almost a day, and
                // adding a day brings the gap to 0.2 s.
                if (postMidnightShiftElapsedMs > elapsedMs)
                {
                    // We did shift the wrong way, restore.
                    gnss = original;
                }
            }

            // Restarted on every packet, so it measures the time since the previous packet, not
            // since midnight.
            m_midnightStopwatch.Restart();
            return gnss;
        }
    }
}
