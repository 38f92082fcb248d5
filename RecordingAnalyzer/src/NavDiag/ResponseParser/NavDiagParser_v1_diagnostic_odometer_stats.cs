/*
 * Turns the text body of an odometer statistics diagnostic response into an OdometerStats object,
 * reading 29 fields strictly by position with a running index. Every field is decimal except the
 * warning and calibration-status words, which are hex.
 */
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    internal class NavDiagParser_v1_diagnostic_odometer_stats : BaseNavDiagParser
    {
        public NavDiagParser_v1_diagnostic_odometer_stats()
        {
        }

        public override string GetURI()
        {
            return "/v1/diagnostic/odometer/stats";
        }

        /// <summary>
        /// Each assignment consumes the next field, so the order here must match the response
        /// exactly; a missing or extra field shifts all later values.
        /// </summary>
        public override object ParseResponse(string httpResponse)
        {
            string[] fields = SplitFields(httpResponse);

            OdometerStats data = new OdometerStats();
            int idx = 0;

            data.odo_sig_max_mv = ParseUInt(GetField(fields, idx++));
            data.odo_sig_min_mv = ParseUInt(GetField(fields, idx++));
            data.odo_gain = ParseUInt(GetField(fields, idx++));
            data.odo_offset = ParseUInt(GetField(fields, idx++));
            data.odo_max_hysteresis = ParseUInt(GetField(fields, idx++));
            data.odo_min_hysteresis = ParseUInt(GetField(fields, idx++));
            data.odo_config_tick_mult = ParseUInt(GetField(fields, idx++));
            data.diag_odo_ticks_km_avg = ParseUInt(GetField(fields, idx++));
            data.diag_odo_ticks_km = ParseUInt(GetField(fields, idx++));
            data.diag_odo_max_ticks_km = ParseUInt(GetField(fields, idx++));
            data.diag_odo_min_ticks_km = ParseUInt(GetField(fields, idx++));
            data.diag_odo_noise_amp_mv = ParseUInt(GetField(fields, idx++));
            data.diag_odo_too_many_ticks_amp_mv = ParseUInt(GetField(fields, idx++));
            data.diag_odo_too_few_ticks_amp_mv = ParseUInt(GetField(fields, idx++));
            data.input_ticks = ParseUInt(GetField(fields, idx++));
            // speed_mm_sec_gps, in millimetres per second, feeds the speed statistics and the
            // stationary-time sum kept by CalibPerfReporter.
            data.speed_mm_sec_gps = ParseUInt(GetField(fields, idx++));
            data.diag_odo_speed_mm_s = ParseUInt(GetField(fields, idx++));
            data.speed_mm_sec_pulse = ParseUInt(GetField(fields, idx++));
            data.diag_odo_max_speed_mm_s = ParseUInt(GetField(fields, idx++));
            data.diag_odo_max_accel_mm_s_s = ParseUInt(GetField(fields, idx++));
            data.odo_num_gain_chngs_stat = ParseUInt(GetField(fields, idx++));
            data.odo_num_offset_chngs_stat = ParseUInt(GetField(fields, idx++));
            data.odo_num_gain_chngs_nom = ParseUInt(GetField(fields, idx++));
            data.odo_num_offset_chngs_nom = ParseUInt(GetField(fields, idx++));
            // odo_warn and odo_calib_status are the only hex-encoded fields in this response.
            data.odo_warn = ParseHexUInt(GetField(fields, idx++));
            data.odo_calib_status = ParseHexUInt(GetField(fields, idx++));
            data.input_surge_count = ParseUInt(GetField(fields, idx++));
            data.odo_config_surge_thrsd_ticks = ParseUInt(GetField(fields, idx++));
            // gps_distance_m is the last field; CalibPerfReporter sums its increases between
            // odometer records to get the distance driven.
            data.gps_distance_m = ParseUInt(GetField(fields, idx++));


            return data;
        }
    }
}
