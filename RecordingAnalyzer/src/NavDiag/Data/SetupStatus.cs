/*
 * Holds setup progress and sensor calibration status, with one nullable unsigned int per item, so
 * any value absent from a record stays null.
 */
using System;

namespace RecordingAnalyzer.NavDiag.Data
{
    class SetupStatus
    {
        public SetupStatus()
        {
        }

        public UInt32? SetupState { get; set; }
        public UInt32? SetupInstruction { get; set; }
        public UInt32? SetupOutcome { get; set; }
        /// <summary>
        /// The overall SensorCalib value sits beside the per-sensor fields, but nothing here links
        /// them, so each one is set on its own.
        /// </summary>
        public UInt32? SensorCalib { get; set; }
        public UInt32? SensorCalib_Gyro_Z { get; set; }
        public UInt32? SensorCalib_Accel_X { get; set; }
        public UInt32? SensorCalib_Accel_Y { get; set; }
        public UInt32? SensorCalib_Accel_Z { get; set; }
        public UInt32? SensorCalib_WT { get; set; }
        public UInt32? SensorCalib_ALG { get; set; }
        public UInt32? SensorCalib_INS { get; set; }
        public UInt32? SensorCalib_IMU { get; set; }
    }
}
