/*
 * Counts unit reboots from the uptime tick count in GpsStats records: each value lower than the
 * one before counts once. Close always writes the count, including 0.
 */
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.Processor
{
    public class NavRebootDetector : BaseNavDiagProcessor
    {
        private const string PROP_KEY = "nav_reboot_count";
        private uint _lastUptimeCount;
        private int _navRebootCount;

        public NavRebootDetector()
        {
        }

        public override void Initialize(Core.Properties metadata, Core.BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            // A zero baseline means the first record can never count, since a uint cannot be below
            // 0.
            this._lastUptimeCount = 0;
            this._navRebootCount = 0;
        }

        public override void Process()
        {
            GpsStats gpsStats = this._procCtxt.ParsedRecord as GpsStats;
            if (gpsStats == null) return;
            if (!gpsStats.uptime_tick_count.HasValue) return;

            uint uptimeCount = gpsStats.uptime_tick_count.Value;
            // Equal values do not count. Example: 5000 followed by 120 adds one reboot.
            if (uptimeCount < this._lastUptimeCount) 
            {
                this._navRebootCount++;
            }
            this._lastUptimeCount = uptimeCount;
        }

        public override void Close()
        {
            this._metadata.PutProperty(PROP_KEY, this._navRebootCount.ToString());
            base.Close();
        }
    }
}
