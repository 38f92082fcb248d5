using System;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Sensors
{
    /// <summary>
    /// This class enable to keep track of the fault counts before a service is restarted.
    /// </summary>
    public class FaultTolerance
    {
        /// <summary>
        /// Default number of unsuccessful requests that are tolerated.
        /// </summary>
        public const int DefaultMaxUnsuccessful = 10;

        /// <summary>
        /// Default minimal delay used to detect a fault, in seconds.
        /// </summary>
        public readonly TimeSpan DefaultMinDelay = TimeSpan.FromSeconds(10);

        private DateTime m_firstIncidenceTime;
        private int m_numberOfIncidences;

        /// <summary>
        /// Gets a value indicating whether a fault is detected. After a fault is detected,
        /// the value is only reset when a call to the Reset method is made.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is fault detected; otherwise, <c>false</c>.
        /// </value>
        public bool IsFaultDetected { get; private set; }

        /// <summary>
        /// Gets or sets the number of consecutive incidents before a fault is reported.
        /// The default value is <see cref="DefaultMaxUnsuccessful"/>.
        /// </summary>
        public int MaxConsecutiveIncidences { get; set; }

        /// <summary>
        /// Gets or sets the time delay before <see cref="IsFaultDetected"/> is set.
        /// If an error doesn't occur in this delay, then the number of consecutive
        /// incidents will be reset before <see cref="IsFaultDetected"/> can be set;
        /// the default value is <see cref="DefaultMinDelay"/>.
        /// </summary>
        public TimeSpan MinDelay { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FaultTolerance"/> class.
        /// </summary>
        public FaultTolerance()
        {
            MaxConsecutiveIncidences = DefaultMaxUnsuccessful;
            MinDelay = DefaultMinDelay;

            Reset();
        }

        /// <summary>
        /// Reports the successful operation.
        /// </summary>
        public void ReportSuccessfulOperation()
        {
            Reset();
        }

        /// <summary>
        /// If fault was detected: returns true. 
        /// Otherwise:<para />
        /// Adds the unsuccessful operation to the counter.<para />
        /// If the maximum number of consecutive unsuccessful
        /// operations was reached and the minimum time of consecutive
        /// failed operations elapsed then the instance is switched
        /// to the isFaultDetected state and never leaves it.
        /// </summary>
        /// <returns>True is a fault is detected, false otherwise.</returns>
        public bool ReportUnsuccessfulOperation()
        {
            m_numberOfIncidences++;

            if (m_numberOfIncidences == 1)
            {
                m_firstIncidenceTime = DateTime.UtcNow;
            }

            // Both conditions are needed to report a fault: more than MaxConsecutiveIncidences
            // failures, and more than MinDelay since the first one. With the defaults, that means
            // 11 failures spread over more than 10 s.
            if (m_numberOfIncidences > MaxConsecutiveIncidences && DateTime.UtcNow - m_firstIncidenceTime > MinDelay)
            {
                // Once set, the fault stays set until Reset or a successful operation clears it.
                IsFaultDetected = true;
            }

            return IsFaultDetected;
        }

        /// <summary>
        /// Resets the current state object
        /// </summary>
        public void Reset()
        {
            m_numberOfIncidences = 0;
            // MaxValue means "no failure yet"; the first failure replaces it with the current
            // time.
            m_firstIncidenceTime = DateTime.MaxValue;
            IsFaultDetected = false;
        }
    }
}
