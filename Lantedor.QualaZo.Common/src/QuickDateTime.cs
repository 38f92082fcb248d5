using System;

namespace Lantedor.QualaZo.Common
{
    /// <summary>
    /// Get system time with reduced precision, improving overall performance.
    /// </summary>
    /// <remarks>
    /// DateTime.Now is too precise for display in list views.
    /// </remarks>
    public static class QuickDateTime
    {
        private static readonly TimeSpan RefreshInterval = TimeSpan.FromSeconds(1);
        private static readonly object s_lock = new object();
        private static DateTime s_referenceLocal;
        /// <summary>
        /// MinValue forces the first call to refresh, because the delta to now is far above the
        /// interval.
        /// </summary>
        private static DateTime s_referenceUtc = DateTime.MinValue;

        public static DateTime Now
        {
            get
            {
                lock (s_lock)
                {
                    var currentTime = DateTime.UtcNow;
                    var delta = currentTime - s_referenceUtc;

                    // A negative delta means the system clock moved backwards, so the cached reference
                    // is reset instead of returning a time from before the jump.
                    if (delta < TimeSpan.Zero || delta >= RefreshInterval)
                    {
                        s_referenceUtc = currentTime;
                        // Local conversion is done at most about once a second, which is what makes
                        // this cheaper than DateTime.Now. Static fields are accessed under a lock, so
                        // both references are always read and written together.
                        s_referenceLocal = s_referenceUtc.ToLocalTime();
                        return s_referenceLocal;
                    }

                    // Returned time keeps advancing between refreshes, e.g. reference 10:00:00 plus a
                    // delta of 0.4 s gives 10:00:00.4.
                    return s_referenceLocal + delta;
                }
            }

        }
    }
}
