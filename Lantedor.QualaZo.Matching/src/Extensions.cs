using System;
using System.Collections.Generic;
using System.Globalization;

namespace Lantedor.QualaZo.Matching
{
    /// <summary>
    /// Small helpers used across the matching engine.
    /// </summary>
    internal static class Extensions
    {
        /// <summary>
        /// A readable duration, e.g. "1h 02m 03.456s" or "850ms".
        /// </summary>
        public static string Format(this TimeSpan duration)
        {
            if (duration.TotalSeconds < 1)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0:0}ms", duration.TotalMilliseconds);
            }

            if (duration.TotalMinutes < 1)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0:0.000}s", duration.TotalSeconds);
            }

            if (duration.TotalHours < 1)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0}m {1:00}.{2:000}s", duration.Minutes, duration.Seconds, duration.Milliseconds);
            }

            return string.Format(CultureInfo.InvariantCulture, "{0}h {1:00}m {2:00}.{3:000}s", (int)duration.TotalHours, duration.Minutes, duration.Seconds, duration.Milliseconds);
        }

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }
    }
}
