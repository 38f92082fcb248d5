/*
 * Holds one snapshot of odometer signal and configuration values, diagnostic tick and speed
 * figures, change counters, warnings and calibration status. All fields are nullable unsigned
 * ints, so a value missing from a record is null rather than zero, and none can be negative.
 */
namespace RecordingAnalyzer.NavDiag.Data
{
    class OdometerStats
    {
        public OdometerStats()
        {
        }

        /// <summary>
        /// Signal levels named in millivolts are whole numbers, so any fraction of a millivolt
        /// cannot be held.
        /// </summary>
        public uint? odo_sig_max_mv { get; set; }
        public uint? odo_sig_min_mv { get; set; }
        public uint? odo_gain { get; set; }
        public uint? odo_offset { get; set; }
        public uint? odo_max_hysteresis { get; set; }
        public uint? odo_min_hysteresis { get; set; }
        public uint? odo_config_tick_mult { get; set; }
        public uint? diag_odo_ticks_km_avg { get; set; }
        public uint? diag_odo_ticks_km { get; set; }
        public uint? diag_odo_max_ticks_km { get; set; }
        public uint? diag_odo_min_ticks_km { get; set; }
        public uint? diag_odo_noise_amp_mv { get; set; }
        public uint? diag_odo_too_many_ticks_amp_mv { get; set; }
        public uint? diag_odo_too_few_ticks_amp_mv { get; set; }
        public uint? input_ticks { get; set; }
        /// <summary>
        /// The GPS and pulse speeds sit side by side in millimetres per second; for example, 10000
        /// means 10 m/s, which is 36 km/h.
        /// </summary>
        public uint? speed_mm_sec_gps { get; set; }
        public uint? diag_odo_speed_mm_s { get; set; }
        public uint? speed_mm_sec_pulse { get; set; }
        public uint? diag_odo_max_speed_mm_s { get; set; }
        public uint? diag_odo_max_accel_mm_s_s { get; set; }
        /// <summary>
        /// The change counters come in stat and nom pairs for both gain and offset, giving four
        /// separate counts.
        /// </summary>
        public uint? odo_num_gain_chngs_stat { get; set; }
        public uint? odo_num_offset_chngs_stat { get; set; }
        public uint? odo_num_gain_chngs_nom { get; set; }
        public uint? odo_num_offset_chngs_nom { get; set; }
        public uint? odo_warn { get; set; }
        public uint? odo_calib_status { get; set; }
        public uint? input_surge_count { get; set; }
        public uint? odo_config_surge_thrsd_ticks { get; set; }
        public uint? gps_distance_m { get; set; }
    }
}
