/*
 * Derives elapsed time from position-velocity-time records and marks records outside a configured
 * time window as discarded. Initialize reads the start and duration from metadata and resets the
 * helper with the offset and the start. Process then writes both the test-relative and the
 * absolute elapsed time into the shared context. It also sets the discard flag that later
 * processing reads.
 */
using System.Reflection;
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.Ubx.Data;

namespace RecordingAnalyzer.Ubx.Processor
{
    class UbxElapsedTimeCalculator : BaseUbxProcessor
    {
        private const string PROP_KEY_CUSTOM_TIMESTART_SEC = "recording.ubx.time_start_sec";
        private const string PROP_KEY_CUSTOM_TIMEDURATION_SEC = "recording.ubx.time_duration_sec";

        
        private double _startTime;
        private double _stopTime;
        private double _duration;

        public ElapsedTimeHelper Helper { get; set; } = new ElapsedTimeHelper();

        public UbxElapsedTimeCalculator()
        {
        }

        public override void Initialize(Core.Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);

            _startTime = metadata.GetProperty(PROP_KEY_CUSTOM_TIMESTART_SEC, 0.0);
            _duration = metadata.GetProperty(PROP_KEY_CUSTOM_TIMEDURATION_SEC, 0.0);
            // A start of 10 and a duration of 20 give a window from 10 to 30 seconds; with both at
            // zero, neither bound applies.
            _stopTime = _startTime + _duration;

            Helper.Reset(_procCtxt.ElapsedTimeOffsetSec, _startTime);
            _procCtxt.ElapsedTimeInSec = _procCtxt.ElapsedTimeOffsetSec;
        }

        public override void Process()
        {
            NavPvtData data = _procCtxt.ParsedRecord as NavPvtData;
            if (data == null)
            {
                return;
            }

            // The window is checked against this test-relative time; the absolute elapsed time
            // below is updated even for records that end up discarded.
            _procCtxt.TestElapsedTimeInSec = Helper.GetTestElapsedTimeSec(data.iTOW);
            _procCtxt.ElapsedTimeInSec = Helper.GetElapsedTimeSec(data.iTOW);

            // Apply start time filtering
            if (_startTime != 0 && _procCtxt.TestElapsedTimeInSec < _startTime)
            {
                _procCtxt.IsRecordDiscarded = true;
                return;
            }

            // Apply stop time filtering
            if (_duration != 0 && _procCtxt.TestElapsedTimeInSec > _stopTime)
            {
                _procCtxt.IsRecordDiscarded = true;
                return;
            }

            // Set back to false for records inside the window, because the branches above set the
            // same shared flag to true.
            _procCtxt.IsRecordDiscarded = false;

        }
    }
}
