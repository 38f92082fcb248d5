/*
 * Holds one instrumentation sample for a received CAN message: timestamp, OBD2 and effective
 * speed, provider id and time delta. Unlike the configuration classes, its fields are not nullable
 * and default to 0.
 */
using System;

namespace RecordingAnalyzer.NavDiag.Data
{
    class InstrDataCanbusProcessOneRxMsg : InstrData
    {
        public InstrDataCanbusProcessOneRxMsg() : base()
        {
        }

        public UInt32 timestamp { get; set; }
        public Int16 obd2_speed_kph { get; set; }
        public Int16 effective_speed_kph { get; set; }
        public UInt16 provider_id { get; set; }

        public UInt16 deltaTimeMs { get; set; }
    }
}
