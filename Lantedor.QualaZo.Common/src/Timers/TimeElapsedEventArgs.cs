/*
 * Carries the time a timer tick was signalled. The parameterless constructor stamps
 * DateTime.UtcNow, while the other stores whatever it is given, as StandardTimer does with the
 * inner timer's SignalTime. The Kind of SignalTime therefore depends on which constructor built
 * it.
 */
using System;

namespace Lantedor.QualaZo.Common.Timers
{
    /// <summary>
    /// Customized implementation of <see cref="EventArgs"/>.
    /// </summary>
    public class TimeElapsedEventArgs : EventArgs
    {
        #region Properties

        /// <summary>
        /// Gets the start time of elapsed event.
        /// </summary>
        public DateTime SignalTime
        {
            // Get-only, so it is fixed at construction.
            get;
        }

        #endregion Properties


        #region Constructors

        /// <summary>
        /// Constructs a new instance of the <see cref="TimeElapsedEventArgs"/> class.
        /// </summary>
        public TimeElapsedEventArgs() : this(DateTime.UtcNow)
        {
        }

        /// <summary>
        /// Constructs a new instance of the <see cref="TimeElapsedEventArgs"/> class.
        /// </summary>
        /// <param name="signalTime">Time in which we start to signal the event.</param>
        public TimeElapsedEventArgs(DateTime signalTime)
        {
            SignalTime = signalTime;
        }

        #endregion Constructors
    }
}
