/*
 * Turns the text body of a GPS statistics diagnostic response into a GpsStats object. The response
 * is split into fields once. Each field is then read strictly by position through a running index
 * and converted with a decimal, hex or signed 16-bit hex parser chosen per field. The URI returned
 * by GetURI pairs this parser with the response it handles.
 */
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    internal class NavDiagParser_v1_diagnostic_gps_stats : BaseNavDiagParser
    {
        public NavDiagParser_v1_diagnostic_gps_stats()
        {
        }

        public override string GetURI()
        {
            return "/v1/diagnostic/gps/stats";
        }

        /// <summary>
        /// Field order is fixed: the nth field always lands in the nth assignment below, so a field
        /// inserted into or removed from the response shifts every later value into the wrong
        /// property.
        /// </summary>
        public override object ParseResponse(string httpResponse)
        {
            string[] fields = SplitFields(httpResponse);

            // The alignment yaw fields are parsed as unsigned hex, while pitch and roll use
            // ParseHexInt16 so they keep a sign. Flags, tick count and itow are also hex, and
            // every other field is decimal.
            GpsStats data = new GpsStats();
            // Incremented after every read, so after the last assignment it equals the number of
            // fields consumed, 23.
            int idx = 0;

            // "gps_pvt_fix",
            data.gps_pvt_fix = ParseUInt(GetField(fields, idx++));

            // "gps_pvt_flags",
            data.gps_pvt_flags = ParseHexUInt(GetField(fields, idx++));

            // "gps_pvt_numsv",
            data.gps_pvt_numsv = ParseUInt(GetField(fields, idx++));

            // "gps_hw_noise",
            data.gps_hw_noise = ParseUInt(GetField(fields, idx++));

            // "gps_hw_agc_cnt",
            data.gps_hw_agc_cnt = ParseUInt(GetField(fields, idx++));

            // "gps_hw_jam_ind",
            data.gps_hw_jam_ind = ParseUInt(GetField(fields, idx++));

            // "gps_hw_jam_state",
            data.gps_hw_jam_state = ParseUInt(GetField(fields, idx++));

            // "gps_nav_spoof",
            data.gps_nav_spoof = ParseUInt(GetField(fields, idx++));

            // "gps_ant_status",
            data.gps_ant_status = ParseUInt(GetField(fields, idx++));


            // "gps_fusion_status",
            data.gps_fusion_status = ParseUInt(GetField(fields, idx++));

            // "gps_auto_align_on",
            data.gps_auto_align_on = ParseUInt(GetField(fields, idx++));

            // "gps_auto_align_status",
            data.gps_auto_align_status = ParseUInt(GetField(fields, idx++));

            // "gps_auto_align_error",
            data.gps_auto_align_error = ParseUInt(GetField(fields, idx++));

            // "gps_last_vehicle_speed",
            data.gps_last_vehicle_speed = ParseUInt(GetField(fields, idx++));

            // "Tick count (100 us/tick):",
            data.uptime_tick_count = ParseHexUInt(GetField(fields, idx++));

            // gps_nav_pvt_itow
            data.gps_nav_pvt_itow = ParseHexUInt(GetField(fields, idx++));

            // gps_imu_spt_status
            data.gps_imu_spt_status = ParseUInt(GetField(fields, idx++));

            // gps_auto_align_yaw
            data.gps_auto_align_yaw = ParseHexUInt(GetField(fields, idx++));

            // gps_auto_align_pitch
            data.gps_auto_align_pitch = ParseHexInt16(GetField(fields, idx++));

            // gps_auto_align_roll
            data.gps_auto_align_roll = ParseHexInt16(GetField(fields, idx++));

            // gps_manual_align_yaw
            data.gps_manual_align_yaw = ParseHexUInt(GetField(fields, idx++));

            // gps_manual_align_pitch
            data.gps_manual_align_pitch = ParseHexInt16(GetField(fields, idx++));

            // gps_manual_align_roll
            data.gps_manual_align_roll = ParseHexInt16(GetField(fields, idx++));


            return data;
        }
    }
}
