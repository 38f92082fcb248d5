/*
 * A plain mutable holder for one sensor's status with no checks, so each value is whatever its
 * caller assigns.
 */
using System;

namespace UbxUnit.Messages
{
    public class SensorStatusData
    {
        public SensorStatusData()
        {
        }

        /// <summary>
        /// Sets only Type; the other properties stay false or zero until they are assigned.
        /// </summary>
        public SensorStatusData(MeasDataType type)
        {
            Type = type;
        }

        public MeasDataType Type { get; set; }

        public bool IsReady { get; set; }

        public bool IsUsed { get; set; }

        public int CalibStatus { get; set; }

        public int TimeStatus { get; set; }

        public int Frequency { get; set; }

        public int Faults { get; set; }
    }
}
