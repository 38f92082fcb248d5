/*
 * Counts CfgEsfgawtData records and stores the time and settings of the last one as properties at
 * close. Process keeps a reference to the latest record and the context's elapsed time for it, so
 * earlier messages only add to the count. When no such message appears, only the count, zero, is
 * written.
 */
using System.Reflection;
using log4net;
using RecordingAnalyzer.Ubx.Data;

namespace RecordingAnalyzer.Ubx.Processor
{
    public class UbxCfgEsfgawtReporter : BaseUbxProcessor
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        private const string PROP_KEY_FLAG_COUNT = "ubx_cfg_esfgawt.count";
        private const string PROP_KEY_FLAG_TIMESTAMP = "ubx_cfg_esfgawt.last_msg.timestamp";

        private const string PROP_KEY_FLAG_USEWTPIN = "ubx_cfg_esfgawt.last_msg.flag.useWtPin";
        private const string PROP_KEY_FLAG_USEWTSPEED = "ubx_cfg_esfgawt.last_msg.flag.useWtSpeed";
        private const string PROP_KEY_FLAG_DIRPINPOL = "ubx_cfg_esfgawt.last_msg.flag.dirPinPol";
        private const string PROP_KEY_FLAG_SPEEDDEADBAND_KPH = "ubx_cfg_esfgawt.last_msg.speedDeadBand_kph";
        private const string PROP_KEY_FLAG_WTQUANTERROR_MM = "ubx_cfg_esfgawt.last_msg.wtQuantError_mm";
        private const string PROP_KEY_FLAG_WTFREQUENCY = "ubx_cfg_esfgawt.last_msg.wtFrequency";
        private const string PROP_KEY_FLAG_WTLATENCY_MS = "ubx_cfg_esfgawt.last_msg.wtLatency_ms";

        /// <summary>
        /// 1 cm/s is 0.036 km/h, so a dead band of 50 gives 1.8, stored as "1.8".
        /// </summary>
        private const double CMPS_TO_KPH = 3.6 / 100.0;

        private uint _msgCount;
        private CfgEsfgawtData _lastData;
        /// <summary>
        /// Holds whatever elapsed time the shared context carried when the last matching record was
        /// processed.
        /// </summary>
        private double _timestamp;

        public UbxCfgEsfgawtReporter()
        {
        }

        public override void Initialize(Core.Properties metadata, Core.BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);

            _lastData = null;
            _msgCount = 0;
            _timestamp = 0;
        }

        public override void Process()
        {
            CfgEsfgawtData data = _procCtxt.ParsedRecord as CfgEsfgawtData;
            if (data == null)
            {
                return;
            }
            // Both values are overwritten on every match, so only the last message reaches Close.
            _timestamp = _procCtxt.ElapsedTimeInSec;
            _lastData = data;

            _msgCount++;
        }

        public override void Close()
        {
            // Save timestamp and message count
            _metadata.PutProperty(PROP_KEY_FLAG_COUNT, _msgCount.ToString());

            if (_lastData != null)
            {
                // Already in seconds, written with three decimals, so 12.345 becomes "12.345".
                _metadata.PutProperty(PROP_KEY_FLAG_TIMESTAMP, _timestamp.ToString("0.000"));

                // Save flags of the last message
                _metadata.PutProperty(PROP_KEY_FLAG_USEWTPIN, ((_lastData.Flags & CfgEsfgawtData.Flags1Type.UseWtPin) != 0).ToString());
                _metadata.PutProperty(PROP_KEY_FLAG_USEWTSPEED, ((_lastData.Flags & CfgEsfgawtData.Flags1Type.UseWtSpeed) != 0).ToString());
                _metadata.PutProperty(PROP_KEY_FLAG_DIRPINPOL, ((_lastData.Flags & CfgEsfgawtData.Flags1Type.DirPinPol) != 0).ToString());
                _metadata.PutProperty(PROP_KEY_FLAG_SPEEDDEADBAND_KPH, (_lastData.SpeedDeadBand * CMPS_TO_KPH).ToString("0.0"));
                // Scaled by 1e-3 with three decimals; the last two values are written as
                // stored.
                _metadata.PutProperty(PROP_KEY_FLAG_WTQUANTERROR_MM, (_lastData.WtQuantError * 1e-3).ToString("0.000"));
                _metadata.PutProperty(PROP_KEY_FLAG_WTFREQUENCY, _lastData.WtFrequency.ToString());
                _metadata.PutProperty(PROP_KEY_FLAG_WTLATENCY_MS, _lastData.WtLatency.ToString());
            }

            base.Close();
        }
    }
}
