/*
 * Keeps only the sensor speed messages from the first continuous stretch at or above a speed
 * threshold. Every other speed message is dropped by clearing the record in the shared context. A
 * counter tracks how many times the speed has risen over the threshold; messages are kept only
 * while it equals one and the speed is high. The dropped and kept counts are stored as properties
 * at close.
 */
using System.Reflection;
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.Ubx.Data;

namespace RecordingAnalyzer.Ubx.Processor
{
    public class UbxEsfMeasSpeedMobilityFilter : BaseUbxProcessor
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        private const string PROP_KEY_DROPPED_MSG_COUNT = "ubx_esf_meas_speed_mobility_filter.dropped_msg_count";
        private const string PROP_KEY_KEPT_MSG_COUNT = "ubx_esf_meas_speed_mobility_filter.kept_msg_count";

        // default minimum (5 km/h = 1388 mm/s)
        private const double DEFAULT_MIN_SPEED_KPH = 5.0;

        private const double MMPS_TO_KPH = 3.6 / 1000.0;

        private uint _droppedMsgCount;
        private uint _keptMsgCount;

        // Variables for gating logic
        private bool _wasMobile;
        private uint _periodsOfMobility;

        /// <summary>
        /// The default of 5 / 0.0036 is 1388.9, which the cast truncates to 1388.
        /// </summary>
        private uint _minSpeedThresholdMMPS = (uint)(DEFAULT_MIN_SPEED_KPH / MMPS_TO_KPH);

        /// <summary>
        /// The setter converts whole km/h to mm/s and truncates, so 10 gives 2777.
        /// </summary>
        public uint MinSpeedThresholdKPH
        {
            get { return (uint)(this._minSpeedThresholdMMPS * MMPS_TO_KPH); }
            set { this._minSpeedThresholdMMPS = (uint)(value / MMPS_TO_KPH); }
        }

        public UbxEsfMeasSpeedMobilityFilter()
        {
        }

        public override void Initialize(Core.Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);

            _droppedMsgCount = 0;
            _keptMsgCount = 0;
            _wasMobile = false;
            _periodsOfMobility = 0;
        }

        public override void Process()
        {
            EsfMeasData data = _procCtxt.ParsedRecord as EsfMeasData;
            if ((data == null) || (!data.Data.ContainsKey(SensorDataType.SPEED)))
            {
                return;
            }

            // Check current speed requirement
            bool isCurrentlyMobile = (data.Data[SensorDataType.SPEED] >= this._minSpeedThresholdMMPS);

            // Count each transition into mobility
            if (isCurrentlyMobile != _wasMobile)
            {
                if (isCurrentlyMobile)
                {
                    _periodsOfMobility += 1;
                }
                _wasMobile = isCurrentlyMobile;
            }

            // Keep message if current message is mobile and is the first period of mobility
            if (isCurrentlyMobile && _periodsOfMobility == 1)
            {
                _keptMsgCount += 1;
                return;
            }

            // Drop all other messages
            _procCtxt.ParsedRecord = null;
            _droppedMsgCount += 1;
        }

        public override void Close()
        {
            _metadata.PutProperty(PROP_KEY_DROPPED_MSG_COUNT, _droppedMsgCount.ToString());
            _metadata.PutProperty(PROP_KEY_KEPT_MSG_COUNT, _keptMsgCount.ToString());

            base.Close();
        }
    }
}
