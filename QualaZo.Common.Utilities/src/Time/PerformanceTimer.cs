/*
 * Measures elapsed time with the Windows high-resolution performance counter and gathers
 * statistics over repeated measurements. The first instance reads the counter frequency into a
 * static field that all instances share. Reset clears the total and count, then calls Start. Each
 * Start/Stop pair adds one period, in raw counter ticks, to the total, count, minimum and maximum.
 * The properties convert ticks to a TimeSpan or a millisecond string on demand by dividing by the
 * frequency. AddMarker records named split intervals since the last Start, and every counter read
 * goes through Ticks, which throws if the counter moves backwards.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace QualaZo.Common.Utilities.Time
{
    /// <summary>
    /// This class provides the ability to measure time span.  The measurement can be performed a number of times while 
    /// this instance is active and will return an aggregation of all the time spans in <code>AggregateTimeSpan</code> as well as the
    /// max and min time span.
    /// (Microsoft) Use PerformanceTimer for better performance time measurement on Win2K/XP.
    /// </summary>
    public class PerformanceTimer
    {
        /// <summary>
        /// Entries of the form "name N ms", separated by newlines; AddMarker appends them and Start
        /// clears them.
        /// </summary>
        string _markers;

        /// <summary>
        /// Highest counter value this instance has read; Ticks uses it to detect a reading that
        /// went backwards.
        /// </summary>
        long _ticksMax;
        /// <summary>
        /// The extremes start at opposite limits so the first period Stop records replaces both of
        /// them.
        /// </summary>
        long _minTicks = long.MaxValue;
        long _maxTicks = long.MinValue;

        #region private Native code declaration

        /// <summary>
        /// These return false on failure; SuppressUnmanagedCodeSecurity skips the security stack
        /// walk on each call.
        /// </summary>
        [DllImport("Kernel32.dll")]
        [SuppressUnmanagedCodeSecurity]
        static extern bool QueryPerformanceCounter(out long pTicks);
        [DllImport("Kernel32.dll")]
        [SuppressUnmanagedCodeSecurity]
        static extern bool QueryPerformanceFrequency(out long pFrequency);

        #endregion
        #region private member variables

        /// <summary>
        /// Counter ticks per second, shared by all instances; zero means it has not been read yet,
        /// and the conversions then return zero or "Bad frequency".
        /// </summary>
        static long _frequency;

        long _startTicks;
        /// <summary>
        /// Counter value at the last marker, or at Start; AddMarker measures from here.
        /// </summary>
        long _peekTicks;
        /// <summary>
        /// Zero while the timer is running; set by Stop.
        /// </summary>
        long _stopTicks;
        long _totalTicks;
        long _numPeriods;

        #endregion
        #region public member variable propertie accessors

        public TimeSpan TimeSpan
        {
            get
            {
                // When stopped this uses the Stop reading; otherwise it reads the counter now,
                // giving the time elapsed so far. Example: a diff of 25,000 at 10,000,000 per
                // second is 0.0025 s, which is 25,000 TimeSpan ticks, or 2.5 ms.
                long ticks = _stopTicks > 0 ? _stopTicks : Ticks;
                long diff = ticks - _startTicks;

                if (_frequency > 0)
                    return new TimeSpan((long)((double)diff / _frequency * TimeSpan.TicksPerSecond));
                else
                    return new TimeSpan(0);
            }
        }

        public TimeSpan TotalTimeSpan
        {
            get
            {
                if (_frequency > 0)
                    return new TimeSpan((long)((double)_totalTicks / _frequency * TimeSpan.TicksPerSecond));
                else
                    return new TimeSpan(0);
            }
        }
        public TimeSpan AverageTimeSpan
        {
            get
            {
                // Total divided by frequency times count; the count check avoids dividing by zero
                // before the first Stop. Example: 30,000 ticks over 3 periods at 10,000,000 gives
                // 1 ms.
                if (_frequency > 0 && _numPeriods > 0)
                    return new TimeSpan((long)(_totalTicks / ((double)_frequency * _numPeriods) * TimeSpan.TicksPerSecond));
                else
                    return new TimeSpan(0);
            }
        }
        public string Milliseconds
        {
            get
            {
                return TimeSpan.TotalMilliseconds + " ms";
            }
        }
        public string TotalMilliseconds
        {
            get
            {
                return TotalTimeSpan.TotalMilliseconds + " ms";
            }
        }
        public string AverageMilliseconds
        {
            get
            {
                return AverageTimeSpan.TotalMilliseconds + " ms";
            }
        }
        public string MinMilliseconds
        {
            get
            {
                // Converts the shortest period recorded by Stop; MaxMilliseconds below does the
                // same for the longest.
                if (_frequency > 0)
                    return new TimeSpan((long)((double)_minTicks / _frequency * TimeSpan.TicksPerSecond)).TotalMilliseconds + " ms";

                return "Bad frequency";
            }
        }
        public string MaxMilliseconds
        {
            get
            {
                if (_frequency > 0)
                    return new TimeSpan((long)((double)_maxTicks / _frequency * TimeSpan.TicksPerSecond)).TotalMilliseconds + " ms";

                return "Bad frequency";
            }
        }
        public long NumPeriods
        {
            get { return _numPeriods; }
        }
        public string Markers
        {
            get { return _markers; }
        }

        #endregion
        #region private properties

        // Returns the duration of the timer (in ticks)
        long Ticks
        {
            get
            {
                long ticksNow;
                QueryPerformanceCounter(out ticksNow);

                // Verify that QPC function is reliable, test for rollover
                if (ticksNow >= _ticksMax)
                {
                    _ticksMax = ticksNow;
                }
                else
                {
                    long frequency;
                    QueryPerformanceFrequency(out frequency);
                    throw new Exception("QueryPerformanceCounter roll-over; _ticksMax = " + _ticksMax + " Frequency = " + frequency);
                }

                return ticksNow;
            }
        }

        // Returns the frequency of the timer (in ticks per second)
        static long Frequency
        {
            get
            {
                long frequency;

                // Throws when the API fails, so the first constructor call fails too.
                if (!QueryPerformanceFrequency(out frequency))
                    throw new Exception("QueryPerformanceFrequency failed");

                // 1ms resolution
                if (frequency == 1000)
                    throw new Exception("QueryPerformanceFrequency emulated");

                return frequency;
            }
        }

        #endregion
        #region public member methods

        /// <summary>
        /// create hte performance timer
        /// </summary>
        public PerformanceTimer()
        {
            // Only the first instance queries the frequency, while the static value is still zero.
            if (_frequency == 0)
                _frequency = Frequency;

            Reset();
        }

        public void Start()
        {
            // Start and peek share one reading so the first marker measures from Start; the totals
            // are not touched.
            _startTicks = _peekTicks = Ticks;
            _stopTicks = 0;
            _markers = string.Empty;
        }

        /// <summary>
        /// Call Start before each Stop, because the period is measured from the last Start. The
        /// return value is in counter ticks, not TimeSpan ticks.
        /// </summary>
        public long Stop()
        {
            _stopTicks = Ticks;

            long lTicks = _stopTicks - _startTicks;

            _totalTicks += lTicks;
            ++_numPeriods;

            if (lTicks < _minTicks)
                _minTicks = lTicks;

            if (lTicks > _maxTicks)
                _maxTicks = lTicks;

            return lTicks;
        }

        /// <summary>
        /// Clears the total, count, minimum and maximum.
        /// </summary>
        public void Reset()
        {
            _totalTicks = 0;
            _numPeriods = 0;
            _minTicks = long.MaxValue;
            _maxTicks = long.MinValue;
            Start();
        }

        public void AddMarker(string pMarker)
        {
            // The interval ends at the Stop reading if stopped, otherwise now. Example: peek at
            // 1,000,000 and a read at 1,050,000 at 10,000,000 per second gives "name 5 ms", and
            // peek moves to 1,050,000.
            long endTicks = _stopTicks > 0 ? _stopTicks : Ticks;

            if (_frequency <= 0)
                return;
            TimeSpan diff = new TimeSpan((long)((double)(endTicks - _peekTicks) / _frequency * TimeSpan.TicksPerSecond));
            _peekTicks = endTicks;
            // A newline goes only between entries, never before the first.
            _markers += (_markers == string.Empty ? string.Empty : "\n") + pMarker + " " + diff.TotalMilliseconds + " ms";
        }

        public override string ToString()
        {
            // With fewer than two periods the average adds nothing; otherwise the output looks
            // like "2.5 ms (1 ms)".
            if (_numPeriods < 2)
                return this.Milliseconds;
            else
                return this.Milliseconds + " (" + this.AverageMilliseconds + ")";
        }

        /// <summary>
        /// Calls Stop, so the period ends and is added to the statistics before it is converted.
        /// </summary>
        public float TimeSpanInMs()
        {
            // QueryPerformanceFrequency()
            // Each computer has a fixed frequency. 
            // The high-resolution performance counter provides ticks at this frequency. 
            // (The frequency is set at boot time and is fixed after Windows starts.) 
            // To calculate the time in milliseconds or microseconds that a section of code takes to execute:

            // Convert the tick count delta to seconds. To do this, divide the delta by the ticks-per-second value obtained by calling the QueryPerformanceFrequency function.
            // Convert the delta to the target units, such as milliseconds or microseconds. Do this by multiplying the delta by the number of milliseconds or microseconds in a second (1000 or 1000000).
            return (float)Stop() / _frequency * 1000;
        }

        /// <summary>
        /// Converts a raw tick count, such as one Stop returns; if no instance has read the
        /// frequency yet, it reads it here and can throw as Frequency does.
        /// </summary>
        public static float TimeSpanInMs(long pTicks)
        {
            // QueryPerformanceFrequency()
            // Each computer has a fixed frequency. 
            // The high-resolution performance counter provides ticks at this frequency. 
            // (The frequency is set at boot time and is fixed after Windows starts.) 
            // To calculate the time in milliseconds or microseconds that a section of code takes to execute:

            // Convert the tick count delta to seconds. To do this, divide the delta by the ticks-per-second value obtained by calling the QueryPerformanceFrequency function.
            // Convert the delta to the target units, such as milliseconds or microseconds. Do this by multiplying the delta by the number of milliseconds or microseconds in a second (1000 or 1000000).
            if (_frequency <= 0)
                _frequency = Frequency;

            // Example: 50,000 ticks at 10,000,000 per second gives 5 ms.
            return (float)pTicks / _frequency * 1000F;
        }

        #endregion
    }
}
