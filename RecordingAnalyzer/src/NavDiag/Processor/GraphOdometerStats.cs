/*
 * Writes every OdometerStats record as one row: elapsed time followed by 29 odometer fields.
 * GraphOdometerInputTicks needs input_ticks, but this class needs no field, so any OdometerStats
 * record yields a row, with nullable fields passed to WriteField as they are. The fields cover
 * signal levels, gain, offset and hysteresis settings, ticks-per-km statistics, noise amplitudes,
 * speeds, change counters, warning and calibration status, surge counts and GPS distance. Nothing
 * is carried between records.
 */
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.Processor
{
    internal class GraphOdometerStats : BaseGraphProcessor
    {
        private static readonly log4net.ILog LOGGER = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private const string DATA_FILE_NAME = "nav-diag_odo-stats.tsv";

        public GraphOdometerStats()
            : base(DATA_FILE_NAME)
        { }

        public override void Process()
        {
            OdometerStats odoStats = this._procCtxt.ParsedRecord as OdometerStats;
            // Other record types are skipped and do not set _hasData.
            if (odoStats == null) return;

            this._hasData = true;

            WriteField(((NavDiagProcessContext) this._procCtxt).ElapsedTimeInSec);
            // These signal minimum and maximum values are in the units their names give, followed
            // by the gain, offset and hysteresis settings.
            WriteField(odoStats.odo_sig_max_mv);
            WriteField(odoStats.odo_sig_min_mv);
            WriteField(odoStats.odo_gain);
            WriteField(odoStats.odo_offset);
            WriteField(odoStats.odo_max_hysteresis);
            WriteField(odoStats.odo_min_hysteresis);
            WriteField(odoStats.odo_config_tick_mult);
            // Average, current, maximum and minimum ticks per km.
            WriteField(odoStats.diag_odo_ticks_km_avg);
            WriteField(odoStats.diag_odo_ticks_km);
            WriteField(odoStats.diag_odo_max_ticks_km);
            WriteField(odoStats.diag_odo_min_ticks_km);
            // These are noise and too-many or too-few-ticks amplitudes.
            WriteField(odoStats.diag_odo_noise_amp_mv);
            WriteField(odoStats.diag_odo_too_many_ticks_amp_mv);
            WriteField(odoStats.diag_odo_too_few_ticks_amp_mv);
            // This is the same raw counter that GraphOdometerInputTicks turns into a delta and a
            // rate.
            WriteField(odoStats.input_ticks);
            // These are speeds from GPS, from the odometer and from pulses, then the maximum speed
            // and acceleration.
            WriteField(odoStats.speed_mm_sec_gps);
            WriteField(odoStats.diag_odo_speed_mm_s);
            WriteField(odoStats.speed_mm_sec_pulse);
            WriteField(odoStats.diag_odo_max_speed_mm_s);
            WriteField(odoStats.diag_odo_max_accel_mm_s_s);
            // These are counts of gain and offset changes, in stat and nom variants.
            WriteField(odoStats.odo_num_gain_chngs_stat);
            WriteField(odoStats.odo_num_offset_chngs_stat);
            WriteField(odoStats.odo_num_gain_chngs_nom);
            WriteField(odoStats.odo_num_offset_chngs_nom);
            WriteField(odoStats.odo_warn);
            WriteField(odoStats.odo_calib_status);
            // The surge count is followed by its configured threshold, so both can be charted
            // together.
            WriteField(odoStats.input_surge_count);
            WriteField(odoStats.odo_config_surge_thrsd_ticks);
            // This is the cumulative value that DistanceCalculator sums in steps.
            WriteField(odoStats.gps_distance_m);
            WriteLine();
        }

        /// <summary>
        /// There are 30 columns, and they must match the order of the WriteField calls in Process
        /// one to one.
        /// </summary>
        protected override void WriteHeaders()
        {
            WriteField("ElapsedTimeInSec");
            WriteField("odo_sig_max_mv");
            WriteField("odo_sig_min_mv");
            WriteField("odo_gain");
            WriteField("odo_offset");
            WriteField("odo_max_hysteresis");
            WriteField("odo_min_hysteresis");
            WriteField("odo_config_tick_mult");
            WriteField("diag_odo_ticks_km_avg");
            WriteField("diag_odo_ticks_km");
            WriteField("diag_odo_max_ticks_km");
            WriteField("diag_odo_min_ticks_km");
            WriteField("diag_odo_noise_amp_mv");
            WriteField("diag_odo_too_many_ticks_amp_mv");
            WriteField("diag_odo_too_few_ticks_amp_mv");
            WriteField("input_ticks");
            WriteField("speed_mm_sec_gps");
            WriteField("diag_odo_speed_mm_s");
            WriteField("speed_mm_sec_pulse");
            WriteField("diag_odo_max_speed_mm_s");
            WriteField("diag_odo_max_accel_mm_s_s");
            WriteField("odo_num_gain_chngs_stat");
            WriteField("odo_num_offset_chngs_stat");
            WriteField("odo_num_gain_chngs_nom");
            WriteField("odo_num_offset_chngs_nom");
            WriteField("odo_warn");
            WriteField("odo_calib_status");
            WriteField("input_surge_count");
            WriteField("odo_config_surge_thrsd_ticks");
            WriteField("gps_distance_m");
            WriteLine();
        }
    }
}
