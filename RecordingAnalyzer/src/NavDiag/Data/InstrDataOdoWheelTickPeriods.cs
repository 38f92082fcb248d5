/*
 * Holds one instrumentation sample of wheel tick periods stamped with SystemTick.
 */
using System;

namespace RecordingAnalyzer.NavDiag.Data
{
    class InstrDataOdoWheelTickPeriods : InstrData
    {
        /// <summary>
        /// The array is not allocated here and starts null. This constant only gives 256 as the
        /// buffer size.
        /// </summary>
        public const int MAX_ODO_PERIOD_BUFF_SIZE = 256;

        public InstrDataOdoWheelTickPeriods() : base()
        {
        }

        public UInt32 SystemTick { get; set; }
        public UInt16[] WheelTickPeriods { get; set; }
    }
}
