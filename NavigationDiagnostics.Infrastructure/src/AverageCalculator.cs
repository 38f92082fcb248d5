/*
 * Counts signalled events under a lock on the instance; each rate reading divides the count by the
 * seconds since the last reading or reset, then restarts both.
 */
using System;

namespace NavigationDiagnostics.Infrastructure
{
    class AverageCalculator
    {
        private int _eventCounter = 0;
        private DateTime _lastCalcTime;

        public AverageCalculator()
        {
            this.Reset();
        }

        public void Reset()
        {
            lock(this)
            {                
                _eventCounter = 0;
                _lastCalcTime = DateTime.Now;
            }
        }

        public void SignalEvent()
        {
            lock(this)
            {
                _eventCounter++;
            }
        }

        public float GetAverageEventsPerSec()
        {
            lock(this)
            {
                DateTime now = DateTime.Now;

                double secs = (now - _lastCalcTime).TotalSeconds;
                // The int count is divided as a double, so 30 events over 2.5 seconds gives 12;
                // with no elapsed time the result is infinity, or NaN with no events.
                double average = _eventCounter / secs;

                _eventCounter = 0;
                // Using the same now keeps the measuring periods back to back with no gap.
                _lastCalcTime = now;

                return (float) average;
            }
        }
    }
}
