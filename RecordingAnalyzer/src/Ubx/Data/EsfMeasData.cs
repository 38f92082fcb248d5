/*
 * Holds one sensor measurement message: time tag, flags, provider ID and a dictionary from sensor
 * type to value, filled by EsfMeasParser.
 */
using System.Collections.Generic;

namespace RecordingAnalyzer.Ubx.Data
{
    class EsfMeasData
    {


        public uint TimeTag
        {
            get;
            set;
        }

        public  MeasFlags Flags
        {
            get;
            set;
        }

        public ushort ProviderId
        {
            get;
            set;
        }


        /// <summary>
        /// Created once per instance and get-only. Entries are written in place, one per sensor
        /// type.
        /// </summary>
        public Dictionary<SensorDataType, int> Data { get; } 
            = new Dictionary<SensorDataType, int>();

        [System.Flags]
        public enum MeasFlags : ushort
        {
            CalibTTagValid = 1 << 3
        }
    }
}
