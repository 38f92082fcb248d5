/*
 * Writes one row for every GpsStats record: elapsed time and 23 GPS fields. The fields cover fix
 * and flags, hardware noise and jamming indicators, antenna and fusion status, auto-alignment,
 * uptime and itow. GpsTimeGapDetector and NavRebootDetector skip records that lack their value,
 * but this class writes every GpsStats record and passes the nullable fields to WriteField as they
 * are. No state is kept between records.
 */
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.Processor
{
    internal class GraphGpsStats : BaseGraphProcessor
    {
        private static readonly log4net.ILog LOGGER = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private const string DATA_FILE_NAME = "nav-diag_gps-stats.tsv";

        public GraphGpsStats()
            : base(DATA_FILE_NAME)
        { }

        public override void Process()
        {
            GpsStats gpsStats = this._procCtxt.ParsedRecord as GpsStats;
            // Only GpsStats records produce a row. Other record types return before _hasData is
            // touched.
            if (gpsStats == null) return;

            this._hasData = true;

            // Elapsed time is the first column, so rows from every graph file share the same time
            // axis.
            WriteField(((NavDiagProcessContext) this._procCtxt).ElapsedTimeInSec);
            WriteField(gpsStats.gps_pvt_fix);
            WriteField(gpsStats.gps_pvt_flags);
            WriteField(gpsStats.gps_pvt_numsv);
            WriteField(gpsStats.gps_hw_noise);
            WriteField(gpsStats.gps_hw_agc_cnt);
            WriteField(gpsStats.gps_hw_jam_ind);
            WriteField(gpsStats.gps_hw_jam_state);
            WriteField(gpsStats.gps_nav_spoof);
            WriteField(gpsStats.gps_ant_status);
			WriteField(gpsStats.gps_fusion_status);
			WriteField(gpsStats.gps_auto_align_on);
            WriteField(gpsStats.gps_auto_align_status);
            WriteField(gpsStats.gps_auto_align_error);
            WriteField(gpsStats.gps_last_vehicle_speed);
            // This is the same counter NavRebootDetector watches for decreases.
            WriteField(gpsStats.uptime_tick_count);
            // This is the same value GpsTimeGapDetector measures gaps between.
            WriteField(gpsStats.gps_nav_pvt_itow);
            WriteField(gpsStats.gps_imu_spt_status);
            // Auto-alignment yaw, pitch and roll come first, then the manual set in the same
            // order.
            WriteField(gpsStats.gps_auto_align_yaw);
            WriteField(gpsStats.gps_auto_align_pitch);
            WriteField(gpsStats.gps_auto_align_roll);
            WriteField(gpsStats.gps_manual_align_yaw);
            WriteField(gpsStats.gps_manual_align_pitch);
            WriteField(gpsStats.gps_manual_align_roll);
            WriteLine();
        }

        /// <summary>
        /// There are 24 columns, and they must stay in the same order as the fields in Process.
        /// </summary>
        protected override void WriteHeaders()
        {
            WriteField("ElapsedTimeInSec");
            WriteField("gps_pvt_fix");
            WriteField("gps_pvt_flags");
            WriteField("gps_pvt_numsv");
            WriteField("gps_hw_noise");
            WriteField("gps_hw_agc_cnt");
            WriteField("gps_hw_jam_ind");
            WriteField("gps_hw_jam_state");
            WriteField("gps_nav_spoof");
            WriteField("gps_ant_status");
			WriteField("gps_fusion_status");
			WriteField("gps_auto_align_on");
            WriteField("gps_auto_align_status");
            WriteField("gps_auto_align_error");
            WriteField("gps_last_vehicle_speed");
            WriteField("uptime_tick_count");
            WriteField("gps_nav_pvt_itow");
            WriteField("gps_imu_spt_status");
            WriteField("gps_auto_align_yaw");
            WriteField("gps_auto_align_pitch");
            WriteField("gps_auto_align_roll");
            WriteField("gps_manual_align_yaw");
            WriteField("gps_manual_align_pitch");
            WriteField("gps_manual_align_roll");
            WriteLine();
        }
    }
}
