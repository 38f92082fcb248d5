/*
 * Holds totals and buffer lengths for one instrumentation block, with its parsed records in a list
 * that is created once and cannot be replaced.
 */
using System.Collections.Generic;

namespace RecordingAnalyzer.NavDiag.Data
{
    class InstrumentationStats
    {
        public uint? total_discarded { get; set; }
        public uint? total_consumed { get; set; }
        public uint? buf_len { get; set; }
        public uint? frag_len { get; set; }

        public List<InstrData> ParsedInstrData { get; } = new List<InstrData>();
    }
}
