/*
 * Counts how many times each of eight sensor calibration statuses in setup-status records fell
 * from 2 or more to 1 or less, and stores each count under its own property key at Close. Each
 * SensorEntry pairs a getter on SetupStatus with a key and keeps the last value and the count.
 * Initialize resets the entries, and Process feeds each usable record to every entry in array
 * order.
 */
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;
using System;

namespace RecordingAnalyzer.NavDiag.Processor
{
    public class CalibStatusChangeDetector : BaseNavDiagProcessor
    {
        private class SensorEntry
        {
            private readonly Func<SetupStatus, uint> _getter;
            private readonly String _propKey;
            private uint _lastValue;
            private uint _calibStatusDowngradeCount;

            public SensorEntry(Func<SetupStatus, uint> getter, String propKey)
            {
                _getter = getter;
                _propKey = propKey;
            }

            public String PropertyKey
            {
                get { return _propKey; }
            }

            public uint CalibStatusDowngradeCount
            {
                get { return _calibStatusDowngradeCount; }
            }

            public void Process(SetupStatus data)
            {
                uint currValue = _getter(data);

                // A downgrade is a move from 2 or higher to 1 or lower. E.g. 3 then 1 counts once,
                // while 1 then 0 and 2 then 2 count nothing. The sequence 3, 0, 0 counts only
                // once, because the second 0 follows a 0.
                if (currValue <= 1 && _lastValue >= 2)
                {
                    _calibStatusDowngradeCount++;
                }

                _lastValue = currValue;
            }

            /// <summary>
            /// The last value starts at 0, so the first record after a reset can never count as a
            /// downgrade.
            /// </summary>
            public void Reset()
            {
                _lastValue = 0;
                _calibStatusDowngradeCount = 0;
            }
        }

        /// <summary>
        /// Each getter casts a SensorCalib_ field to uint; Process reaches them only after checking
        /// that data.SensorCalib is not null.
        /// </summary>
        private readonly SensorEntry[] _sensorEntries = new SensorEntry[]
        {
            new SensorEntry(data => { return (uint)data.SensorCalib_INS; }, "ins_calib_downgrade_count"),
            new SensorEntry(data => { return (uint)data.SensorCalib_IMU; }, "imu_calib_downgrade_count"),
            new SensorEntry(data => { return (uint)data.SensorCalib_ALG; }, "alg_calib_downgrade_count"),
            new SensorEntry(data => { return (uint)data.SensorCalib_Gyro_Z; }, "gyro_z_calib_downgrade_count"),
            new SensorEntry(data => { return (uint)data.SensorCalib_WT; }, "wheel_tick_calib_downgrade_count"),
            new SensorEntry(data => { return (uint)data.SensorCalib_Accel_X; }, "accel_x_calib_downgrade_count"),
            new SensorEntry(data => { return (uint)data.SensorCalib_Accel_Y; }, "accel_y_calib_downgrade_count"),
            new SensorEntry(data => { return (uint)data.SensorCalib_Accel_Z; }, "accel_z_calib_downgrade_count"),
        };

        private const string PROP_INS_DOWNGRADED = "ins_calib_downgrade_count";
        private const string PROP_IMU_DOWNGRADED = "imu_calib_downgrade_count";
        private const string PROP_ALG_DOWNGRADED = "alg_calib_downgrade_count";
        private const string PROP_GYRO_Z_DOWNGRADED = "gyro_z_calib_downgrade_count";
        private const string PROP_WT_DOWNGRADED = "wheel_tick_calib_downgrade_count";
        private const string PROP_ACCEL_X_DOWNGRADED = "accel_x_calib_downgrade_count";
        private const string PROP_ACCEL_Y_DOWNGRADED = "accel_y_calib_downgrade_count";
        private const string PROP_ACCEL_Z_DOWNGRADED = "accel_z_calib_downgrade_count";

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            foreach (SensorEntry entry in _sensorEntries)
            {
                entry.Reset();
            }
        }

        public override void Process()
        {
            SetupStatus data = _procCtxt.ParsedRecord as SetupStatus;
            // Records without SensorCalib are skipped whole, so they neither count nor replace any
            // entry's last value.
            if (data == null || data.SensorCalib == null)
            {
                return;
            }

            foreach (SensorEntry entry in _sensorEntries)
            {
                entry.Process(data);
            }
        }

        /// <summary>
        /// Every count is written, including zero, so each key is present after Close.
        /// </summary>
        public override void Close()
        {
            foreach (SensorEntry entry in _sensorEntries)
            {
                _metadata.PutProperty(entry.PropertyKey, entry.CalibStatusDowngradeCount.ToString());
            }

            base.Close();
        }
    }
}
