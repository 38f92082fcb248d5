/*
 * Estimates a fixed offset between the device tick carried in navigation records and satellite
 * time of week, and stores it in the shared context. It does nothing unless its enabled property
 * is "true" in any case. Process anchors on the first record's offset and sums later records'
 * differences from it. Close averages that sum and stores the result only if at least one record
 * was seen.
 */
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.Ubx.Data;
using System;
using System.Reflection;

namespace RecordingAnalyzer.Ubx.Processor
{
    public class UbxNavPvtSystemTickOffsetCalculator : BaseUbxProcessor
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static string PROP_KEY_ENABLED = MethodBase.GetCurrentMethod().DeclaringType + ".enabled";

        private bool _firstTime;
        private uint _firstOffset;
        private bool _isEnabled;
        private double _sumDeltaOffset;
        private uint _countDeltaOffset;

        public UbxNavPvtSystemTickOffsetCalculator() { }

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            _isEnabled = metadata.GetProperty(PROP_KEY_ENABLED, "false").ToLower().Equals("true");
            LOGGER.Info("_isEnabled=" + _isEnabled);
            _firstTime = true;
        }

        public override void Process()
        {
            if (!_isEnabled)
                return;

            NavPvtData navPvt = _procCtxt.ParsedRecord as NavPvtData;
            if (navPvt == null)
                return;

            // Only the low 32 bits are kept, so the subtraction below runs in uint arithmetic.
            uint sysTick = (uint)(0xffffffff & navPvt.Reserved1);
            uint iTOW = navPvt.iTOW;
            if (_firstTime)
            {
                _firstTime = false;
                // Unsigned subtraction wraps modulo 2^32, so a tick larger than iTOW still gives a
                // value rather than a negative.
                _firstOffset = iTOW - sysTick;
                _sumDeltaOffset = 0;
                // The count starts at 1 so the first record, whose difference from itself is zero,
                // is part of the average.
                _countDeltaOffset = 1;
            }
            else
            {
                double deltaOffset = iTOW - sysTick;
                // Summing differences from the first offset keeps the total small. Example:
                // offsets 600, 604 and 602 give a sum of 6 over a count of 3, so Close stores 600
                // + 2 = 602.
                _sumDeltaOffset += deltaOffset - _firstOffset;
                _countDeltaOffset++;
            }
        }

        public override void Close()
        {
            if (_isEnabled && !_firstTime)
            {
                // The cast drops any fractional part of the averaged offset.
                _procCtxt.OffsetSystemTick_ITOW = (uint)(_firstOffset + _sumDeltaOffset / _countDeltaOffset);
            }
            base.Close();
        }
    }
}
