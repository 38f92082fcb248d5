using System;
using System.Diagnostics.CodeAnalysis;

namespace Lantedor.QualaZo.Matching.Timers
{    
	/// <summary>
	/// Full Transfer timer.
	/// </summary>
	[ExcludeFromCodeCoverage]
	sealed class FullTransferTimer : TransferTimer
    {
        #region Interface

        protected override TimeSpan CalculateNextDueTime()
        {            
            DateTime now= DateTime.Now;

            // Special cases: a zero interval gives -1 millisecond, the maximum interval is returned as is
            if (Interval == TimeSpan.FromSeconds(0))
            {
                // -1 ms equals Timeout.Infinite for System.Threading timers.
                return TimeSpan.FromMilliseconds(-1);
            }
            if (Interval == TimeSpan.MaxValue)
            {
                // MaxValue is returned before adding, because adding it to the timestamp would
                // overflow DateTime.
                return Interval;
            }

            DateTime timestamp = LastElapsedTimestamp.Add(Interval);
            // This is negative when the transfer is already overdue, for example when the last run
            // plus the interval lies in the past.
            return timestamp.Subtract(now);
		}

        #endregion
    }
}
