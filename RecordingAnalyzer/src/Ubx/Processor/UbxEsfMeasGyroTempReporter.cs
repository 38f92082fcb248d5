/*
 * Tracks the lowest and highest gyro temperature seen in sensor-measurement records and stores
 * both as one-decimal properties at close. Records without a gyro-temperature entry are ignored,
 * so they change neither bound.
 */
using System;
using System.Reflection;
using log4net;
using RecordingAnalyzer.Ubx.Data;

namespace RecordingAnalyzer.Ubx.Processor
{
    public class UbxEsfMeasGyroTempReporter : BaseUbxProcessor
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const string PROP_KEY_MIN_TEMP = "ubx_esf_meas_gyro_min_temp_degC";
        private const string PROP_KEY_MAX_TEMP = "ubx_esf_meas_gyro_max_temp_degC";

        /// <summary>
        /// Null until the first reading, so the first value becomes both the minimum and the
        /// maximum instead of being compared with a default.
        /// </summary>
        private double? _lastMinTemp;
        private double? _lastMaxTemp;

        public UbxEsfMeasGyroTempReporter()
        {
        }

        public override void Initialize(Core.Properties metadata, Core.BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);

            _lastMinTemp = null;
            _lastMaxTemp = null;
        }

        public override void Process()
        {
            EsfMeasData data = _procCtxt.ParsedRecord as EsfMeasData;
            if ((data == null) || (!data.Data.ContainsKey(SensorDataType.GYRO_TEMP)))
            {
                return;
            }

            // The raw value is scaled by 1/100, so 2534 becomes 25.34.
            double temp = data.Data[SensorDataType.GYRO_TEMP] / 100.0;

            _lastMinTemp = _lastMinTemp == null ? temp : Math.Min(_lastMinTemp.Value, temp);
            _lastMaxTemp = _lastMaxTemp == null ? temp : Math.Max(_lastMaxTemp.Value, temp);
        }

        public override void Close()
        {
            // With no reading the property is written with a null value; otherwise the "0.0"
            // format rounds, so 25.34 is stored as "25.3".
            _metadata.PutProperty(PROP_KEY_MIN_TEMP, _lastMinTemp == null ? null : _lastMinTemp.Value.ToString("0.0"));
            _metadata.PutProperty(PROP_KEY_MAX_TEMP, _lastMaxTemp == null ? null : _lastMaxTemp.Value.ToString("0.0"));

            base.Close();
        }
    }
}
