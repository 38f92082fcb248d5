/*
 * Extends the base processing context with elapsed-time values and an optional tick offset that is
 * null until assigned.
 */
using RecordingAnalyzer.Core;

namespace RecordingAnalyzer.Ubx
{
    public class UbxProcessContext : BaseProcessContext
    {
        public double ElapsedTimeInSec { get; set; }

        public double TestElapsedTimeInSec { get; set; }

        public uint? OffsetSystemTick_ITOW { get; set; }
    }
}
