/*
 * Holds one snapshot of GPS receiver statistics: fix state and satellite count, hardware noise and
 * jamming, antenna and fusion status, and alignment values. Every field is nullable, so any
 * statistic the record lacks stays null.
 */
namespace RecordingAnalyzer.NavDiag.Data
{
    class GpsStats
    {
        public GpsStats()
        {
        }

        public uint? gps_pvt_fix { get; set; }
        public uint? gps_pvt_flags { get; set; }
        public uint? gps_pvt_numsv { get; set; }
        public uint? gps_hw_noise { get; set; }
        public uint? gps_hw_agc_cnt { get; set; }
        public uint? gps_hw_jam_ind { get; set; }
        public uint? gps_hw_jam_state { get; set; }
        public uint? gps_nav_spoof { get; set; }
        public uint? gps_ant_status { get; set; }
        public uint? gps_fusion_status { get; set; }
        public uint? gps_auto_align_on { get; set; }
        public uint? gps_auto_align_status { get; set; }
        public uint? gps_auto_align_error { get; set; }
        public uint? gps_last_vehicle_speed { get; set; }
        public uint? uptime_tick_count { get; set; }
        public uint? gps_nav_pvt_itow { get; set; }
        public uint? gps_imu_spt_status { get; set; }
        public uint? gps_auto_align_yaw { get; set; }
        /// <summary>
        /// Pitch and roll are signed 16-bit values ranging from -32768 to 32767, while yaw is
        /// unsigned, so yaw alone cannot be negative.
        /// </summary>
        public short? gps_auto_align_pitch { get; set; }
        public short? gps_auto_align_roll { get; set; }
        /// <summary>
        /// Manual alignment repeats the auto alignment layout, with an unsigned yaw and a signed
        /// pitch and roll.
        /// </summary>
        public uint? gps_manual_align_yaw { get; set; }
        public short? gps_manual_align_pitch { get; set; }
        public short? gps_manual_align_roll { get; set; }
    }
}
