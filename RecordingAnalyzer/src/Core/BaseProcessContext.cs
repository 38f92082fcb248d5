/*
 * Holds per-record processing state: the output image file list, the output folder, the record
 * number, the parsed record, a time offset and a discard flag.
 */
using System;
using System.Collections.Generic;

namespace RecordingAnalyzer.Core
{
    public class BaseProcessContext
    {
        public BaseProcessContext() { }
        public List<String> OutputImageFiles { get; set; } = new List<String>();
        public string OutputDirectory { get; set; }
        public int RecordNumber { get; set; }
        /// <summary>
        /// The parsed record is stored as object, so a reader must cast it to the record type it
        /// expects.
        /// </summary>
        public object ParsedRecord { get; set; }
        public double ElapsedTimeOffsetSec { get; set; }
        public bool IsRecordDiscarded { get; set; }
    }
}
