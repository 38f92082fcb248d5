/*
 * Computes the next partial-transfer delay as the last elapsed time plus the interval, minus now.
 * TimeSpan.MaxValue is returned as is, because adding it to a DateTime would overflow.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Lantedor.QualaZo.Matching.Timers
{
    /// <summary>
    /// Partial Transfer timer. 
    /// </summary>
	[ExcludeFromCodeCoverage]
    sealed class PartialTransferTimer : TransferTimer
    {
        #region Interface

        protected override TimeSpan CalculateNextDueTime()
        {
            DateTime now = DateTime.Now;

            // Special cases we return the full interval
            if (Interval == TimeSpan.MaxValue)
            {
                return Interval;
            }
            
            // Example: elapsed at 10:00, interval 5 minutes, now 10:03 gives 2 minutes.
            DateTime timestamp = LastElapsedTimestamp.Add(Interval);
            return timestamp.Subtract(now);
        }
        #endregion
    }
}
