/*
 * Extends the shared per-record processing state with raw request fields kept as strings and with
 * derived time values.
 */
using System;
using RecordingAnalyzer.Core;

namespace RecordingAnalyzer.NavDiag.Data
{
    public class NavDiagProcessContext : BaseProcessContext {
        public string RawTimestamp { get; set; }
        public string RawMethod { get; set; }
        public string RawUrl { get; set; }
        public string RawStatusCode { get; set; }
        public string RawResponse { get; set; }

        /// <summary>
        /// Elapsed times are seconds held as doubles, with the record time and the test time kept
        /// apart.
        /// </summary>
        public DateTimeOffset UtcTime { get; set; }
        public double ElapsedTimeInSec { get; set; }
        public double TestElapsedTimeInSec { get; set; }
    }
}
