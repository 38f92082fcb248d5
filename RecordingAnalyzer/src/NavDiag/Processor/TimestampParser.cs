/*
 * Parses each record's raw timestamp into a UTC time on the shared context. It measures elapsed
 * seconds from the first record and applies an optional window read from metadata as a start
 * offset and a duration. Records outside the window get IsRecordDiscarded set. The first UTC time
 * persists across records, and Initialize resets it.
 */
using System;
using System.Globalization;

using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.Processor
{
    public class TimestampParser : BaseNavDiagProcessor
    {
        private const string PROP_KEY_CUSTOM_TIMESTAMP_FORMAT = "recording.nav_diag.timestamp_format";
        private const string PROP_KEY_CUSTOM_TIMESTART_SEC = "recording.nav_diag.time_start_sec";
        private const string PROP_KEY_CUSTOM_TIMEDURATION_SEC = "recording.nav_diag.time_duration_sec";
        /// <summary>
        /// ParseExact uses the invariant culture and throws when a timestamp does not match this
        /// format or the configured one.
        /// </summary>
        private const string DEFAULT_TIMESTAMP_FORMAT = "yyyy-MM-dd HH:mm:ss.fff";

        private bool _firstTime;
        private DateTimeOffset _firstUtcTime;

        private string _timestampFormat;
        private double _startTime;
        private double _stopTime;
        private double _duration;

        public TimestampParser()
        {
        }

        public override void Initialize(Core.Properties metadata, Core.BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);

            this._timestampFormat = metadata.GetProperty(PROP_KEY_CUSTOM_TIMESTAMP_FORMAT, DEFAULT_TIMESTAMP_FORMAT);
            this._startTime = metadata.GetProperty(PROP_KEY_CUSTOM_TIMESTART_SEC, 0.0);
            this._duration = metadata.GetProperty(PROP_KEY_CUSTOM_TIMEDURATION_SEC, 0.0);
            // A zero duration means there is no upper bound. Example: start 60 and duration 30
            // give a stop of 90.
            this._stopTime = (this._duration != 0) ? this._startTime + this._duration : 0.0;

            this._firstTime = true;
        }

        public override void Process()
        {
            DateTimeOffset utcTime = DateTimeOffset.ParseExact(this._procCtxt.RawTimestamp, this._timestampFormat, CultureInfo.InvariantCulture);
            this._procCtxt.UtcTime = utcTime;

            if (this._firstTime) 
            {
                this._firstTime = false;
                // The first record is the origin even when it falls before the window, so start
                // and stop are measured from the start of the recording.
                this._firstUtcTime = utcTime;
            }

            // Note: this must be before the time filter.
            this._procCtxt.TestElapsedTimeInSec = (utcTime - this._firstUtcTime).TotalSeconds + this._procCtxt.ElapsedTimeOffsetSec;

            // Apply time filter
            this._procCtxt.ElapsedTimeInSec = ((this._procCtxt.TestElapsedTimeInSec >= this._startTime) 
                                               ? (this._procCtxt.TestElapsedTimeInSec - this._startTime) 
                                               : (0.0));
            // ElapsedTimeInSec is relative to the window start and is 0 before it. Example: with
            // start 60, a record at 75 s gets 75 for TestElapsedTimeInSec and 15 for
            // ElapsedTimeInSec. A record at 95 s with stop 90 is discarded. ElapsedTimeInSec is
            // set even for discarded records.
            if (this._startTime != 0 && this._procCtxt.TestElapsedTimeInSec < this._startTime)
            {
                this._procCtxt.IsRecordDiscarded = true;
                return;
            }
            else if (this._stopTime != 0 && this._procCtxt.TestElapsedTimeInSec > this._stopTime)
            {
                this._procCtxt.IsRecordDiscarded = true;
                return;
            }
            // Cleared explicitly because the context is reused for every record and may still hold
            // the previous record's flag.
            this._procCtxt.IsRecordDiscarded = false;
        }
    }
}
