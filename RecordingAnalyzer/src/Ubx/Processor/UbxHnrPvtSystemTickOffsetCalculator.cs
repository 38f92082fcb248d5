/*
 * Computes the tick-to-time-of-week offset from high-rate position records, taking the tick from
 * Reserved2. Process records only the first record's offset, and later records leave the sum at
 * zero and the count at one. Close therefore stores exactly that first offset and logs it. Nothing
 * runs unless the enabled property is "true".
 */
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.Ubx.Data;
using System;
using System.Reflection;

namespace RecordingAnalyzer.Ubx.Processor
{
    public class UbxHnrPvtSystemTickOffsetCalculator : BaseUbxProcessor
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static string PROP_KEY_ENABLED = MethodBase.GetCurrentMethod().DeclaringType + ".enabled";

        private bool _firstTime;
        private uint _firstOffset;
        private bool _isEnabled;
        private double _sumDeltaOffset;
        private uint _countDeltaOffset;

        public UbxHnrPvtSystemTickOffsetCalculator() { }

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            // The comparison ignores case, and a missing property defaults to disabled.
            _isEnabled = metadata.GetProperty(PROP_KEY_ENABLED, "false").ToLower().Equals("true");
            LOGGER.Info("_isEnabled=" + _isEnabled);
            _firstTime = true;
        }

        public override void Process()
        {
            if (!_isEnabled)
                return;

            HnrPvtData navPvt = _procCtxt.ParsedRecord as HnrPvtData;
            if (navPvt == null)
                return;

            uint sysTick = navPvt.Reserved2;
            uint iTOW = navPvt.iTOW;
            if (_firstTime)
            {
                _firstTime = false;
                // The uint subtraction wraps modulo 2^32 when the tick exceeds iTOW.
                _firstOffset = iTOW - sysTick;
                _sumDeltaOffset = 0;
                _countDeltaOffset = 1;
            }
        }

        public override void Close()
        {
            // This is skipped when no record of this type arrived, so any offset already in the
            // context stays. When this calculator and the navigation one write the same context,
            // the one closed last decides the value.
            if (_isEnabled && !_firstTime)
            {
                _procCtxt.OffsetSystemTick_ITOW = (uint)(_firstOffset + _sumDeltaOffset / _countDeltaOffset);
                LOGGER.Info("_procCtxt.OffsetSystemTick_ITOW=" + _procCtxt.OffsetSystemTick_ITOW);
            }
            base.Close();
        }
    }
}
