/*
 * Converts a stream of uint timestamps into seconds elapsed since the first one, scaled by
 * FactorTimestampToSec. The first call after Reset sets a milestone. Each later call returns the
 * time since the latest milestone plus the elapsed time saved with that milestone. A backward jump
 * or a very large forward jump moves the milestone, so the result keeps growing. GetElapsedTimeSec
 * uses the same state and also measures from the start time given to Reset.
 */
using System.Linq;

namespace RecordingAnalyzer.Ubx
{
    /// <summary>
    /// Helper class to count time elapsed between samples.
    /// 
    /// Handles midnight crossing in the counter.
    /// </summary>
    class ElapsedTimeHelper
    {
        private bool _firstRecord;
        // Sample data
        private uint _lastTimestamp;
        // Elapsed time
        private double _lastElapsedTimeSec;
        /// <summary>
        /// The milestone pair gives elapsed = factor × (timestamp − _milestoneTimestamp) +
        /// _milestoneElapsedTimeSec.
        /// </summary>
        private uint _milestoneTimestamp;
        private double _milestoneElapsedTimeSec;
        // Elapsed time count can be offset from 0
        private double _elapsedTimeOffsetSec;
        // Start of time count
        private double _startTimeSec;

        /// <summary>
        /// Timestamp factor.
        /// 
        /// Defaults to 1ms (0.001 s).
        /// </summary>
        public double FactorTimestampToSec { get; set; } = 0.001;

        public ElapsedTimeHelper()
        {
            Reset();
        }

        /// <summary>
        /// Reset elapsed time computation for a new sequence of POSECEF packets.
        /// 
        /// This should be called before computing time relative to the start of the current sequence.
        /// 
        /// Relative time to start of tests is handled by GetTestElapsedTimeSec() which is independant from this.
        /// 
        /// Note : may be used to constrain elapsed time counter between 0 and 2^32.
        /// </summary>
        public void Reset(double elapsedTImeOffsetSec = 0.0, double startTime = 0.0)
        {
            // Only these three fields change. The milestone and last values are replaced on the
            // next call, because _firstRecord is set again.
            _firstRecord = true;
            _elapsedTimeOffsetSec = elapsedTImeOffsetSec;
            _startTimeSec = startTime;
        }

        /// <summary>
        /// Get time in seconds elapsed since start of test (reset count)
        /// 
        /// Note that timestamp is uint32 i.e. no handling of decimal point.
        /// 
        /// Supposes that hours between TS1 and TS2 is obvious (0-23h).
        /// 
        /// NOTE : Counter may "wrap around" because we do not know midnight crossing when it happens
        /// with _firstRecord=true
        /// </summary>
        /// <param name="timestamp">Timestamp as UINT32.</param>
        public double GetTestElapsedTimeSec(uint timestamp)
        {
            double elapsedTimeSinceFirst;
            if (_firstRecord)
            {
                _firstRecord = false;
                _milestoneTimestamp = timestamp;
                _milestoneElapsedTimeSec = 0.0;
                elapsedTimeSinceFirst = 0.0;
            }
            else
            {
                // Handle midnight crossing
                if (timestamp < _lastTimestamp)
                {
                    // Example with factor 0.001: last timestamp 86399000 with 10.0 s elapsed, new
                    // timestamp 500. The milestone becomes 0, so the result is 0.5 + 10.0 = 10.5
                    // s.
                    _milestoneTimestamp = 0;
                    _milestoneElapsedTimeSec = _lastElapsedTimeSec;
                }
                else if (timestamp > (_lastTimestamp + 24 * 60 * 60))
                {
                    // The threshold is 86400 timestamp units, which is 86.4 s at the default
                    // factor. Such a jump counts as one unit after the last value. Example: last
                    // 1000 at 1.0 s and new 100000 give 0.001 + 1.0 = 1.001 s.
                    _milestoneTimestamp = timestamp - 1;
                    _milestoneElapsedTimeSec = _lastElapsedTimeSec;
                }
                elapsedTimeSinceFirst = FactorTimestampToSec * (timestamp - _milestoneTimestamp) + _milestoneElapsedTimeSec;
            }
            // Stored without the offset; the offset is added only to the returned value.
            _lastElapsedTimeSec = elapsedTimeSinceFirst;
            _lastTimestamp = timestamp;
            return elapsedTimeSinceFirst + _elapsedTimeOffsetSec;
        }

        /// <summary>
        /// Get time in seconds as seen since current start.
        /// 
        /// Will reset count to 0 when first timestamp is seen.
        /// </summary>
        /// <param name="timestamp"></param>
        public double GetElapsedTimeSec(uint timestamp)
        {
            // The comparison and the returned difference both use the offset-inclusive value.
            // With offset 0 and start 5, an
            // elapsed time of 3 s returns 0 and one of 7 s returns 2.
            double elapsedTimeSinceFirst = GetTestElapsedTimeSec(timestamp);
            // Get time since _startTimeSec
            if (elapsedTimeSinceFirst < _startTimeSec)
            {
                return 0.0;
            }
            else
            {
                return elapsedTimeSinceFirst - _startTimeSec;
            }
        }

    }
}
