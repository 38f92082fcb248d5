/*
 * Publishes elapsed time from navigation-clock records into the shared context when its enabled
 * property is set. Initialize resets the helper and seeds the elapsed time with the context
 * offset, so with the flag off the elapsed time stays at that offset.
 */
using System.Reflection;
using log4net;
using RecordingAnalyzer.Ubx.Data;

namespace RecordingAnalyzer.Ubx.Processor
{
    class UbxElapsedTimeCalculatorNavClock : BaseUbxProcessor
    {
        private const string PROP_KEY_ENABLED = "UbxElapsedTimeCalculatorNavClock.enabled";

        private bool _enabled;

        public ElapsedTimeHelper Helper { get; set; } = new ElapsedTimeHelper();

        public UbxElapsedTimeCalculatorNavClock()
        {
        }


        public override void Initialize(Core.Properties metadata, Core.BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);

            // Defaults to off when the property is missing.
            _enabled = metadata.GetProperty(PROP_KEY_ENABLED, false);
            Helper.Reset(_procCtxt.ElapsedTimeOffsetSec, 0);
            _procCtxt.ElapsedTimeInSec = _procCtxt.ElapsedTimeOffsetSec;
        }

        public override void Process()
        {
            if (!_enabled)
            {
                return;
            }

            NavClockData data = _procCtxt.ParsedRecord as NavClockData;
            if (data == null)
            {
                return;
            }

            // Each clock record's iTOW goes through the helper reset in Initialize; other record
            // types leave the value unchanged.
            _procCtxt.ElapsedTimeInSec = Helper.GetElapsedTimeSec(data.iTOW);
        }
    }
}
