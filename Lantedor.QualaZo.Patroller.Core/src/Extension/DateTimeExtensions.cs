using System;

namespace Lantedor.QualaZo.Patroller.Core.Extension
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// A local time converted to UTC; a UTC or unspecified time is returned as it is.
        /// </summary>
        public static DateTime ToUtcIfLocal(this DateTime datetime)
        {
            return datetime.Kind == DateTimeKind.Local ? datetime.ToUniversalTime() : datetime;
        }

        /// <summary>
        /// The amount of millieconds since 00:00:00 on Sunday morning, considering the date given is in UTC.
        /// </summary>
        /// <param name="datetime">That date should be UTC</param>
        /// <returns>The millisecond interval since the start of week</returns>
        public static int GetIntervalTimeOfWeekUtc(this DateTime datetime)
        {
            // The result fits in an int: one week is 604,800,000 ms.
            return (int)(datetime - datetime.GetStartOfWeekUtc()).TotalMilliseconds;
        }

        /// <summary>
        /// Get the time at sunday 00:00:00
        /// </summary>
        public static DateTime GetStartOfWeekUtc(this DateTime datetime)
        {
            // The day of week is taken from the converted UTC date, so a local time near midnight
            // uses the weekday of its UTC date.
            var utc = datetime.ToUtcIfLocal().Date;
            return utc.AddDays(-(int)utc.DayOfWeek);
        }

        /// <summary>
        /// Adds the interval since 00:00:00 on Sunday morning, considering that the current value is in UTC.
        /// </summary>
        public static DateTime AddIntervalTimeOfWeekUtc(this DateTime datetime, int itow)
        {
            // Example: 86,400,000 ms added to the Sunday start gives Monday 00:00 UTC.
            return datetime.GetStartOfWeekUtc().AddMilliseconds(itow);
        }
    }
}
