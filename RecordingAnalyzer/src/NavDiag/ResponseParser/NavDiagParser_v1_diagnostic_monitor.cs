/*
 * Reads the supply voltage and temperature monitor response, choosing between two layouts by how
 * many fields it contains. Values are taken by position rather than by key, so the order of fields
 * in the response decides which property receives each number. Responses with more than eleven
 * fields fill a MonitorData with fourteen readings, and all others fill a MonitorDataSharpZ3 with
 * eleven readings.
 */
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;
using System;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    internal class NavDiagParser_v1_diagnostic_monitor : BaseNavDiagParser
    {
        public NavDiagParser_v1_diagnostic_monitor()
        {
        }

        // HTTP response to parse:
        // count: 1
        // interval: 1.026r
        // ---
        // analog_vbat_3v3_volts=3.27
        // analog_vbat_volts=11.251
        // analog_tvdd_volt=3.3
        // analog_v_class_e_volts=9.209
        // analog_5v0_volts=5.034
        // analog_p12v0_volts=12.651
        // analog_m12v0_volts=-12.709
        // analog_cmp_dac_volts=0.821
        // analog_inamp_vocm_volts=1.699
        // analog_rf_amp_volts=9.002
        // analog_odo_sig_offset_volts=1.471
        // analog_odo_sig_amp_volts=2.998
        // i2c1_slv_board_ts_degrees_c=41
        // analog_cpu_tj_degrees_c=55.44
        public override string GetURI()
        {
            return "/v1/diagnostic/monitor";
        }

        public override object ParseResponse(string httpResponse)
        {
            // Step 1 - split string into fields
            string[] fields = SplitFields(httpResponse);

            // Field count picks the layout. The 14-field sample above gives MonitorData, and an
            // 11-field response gives MonitorDataSharpZ3. Eleven or fewer fields always take the
            // second branch.
            if (fields.Length > 11)
            {
                // Version 1

                // Step 2 - Retrieve values and store them in an instance of MonitorData
                MonitorData result = new MonitorData();
                // Fields are read strictly in sequence, so the assignments below must stay in the
                // order the device sends them.
                int i = 0;
                result.analog_vbat_3v3_volts = ParseDouble(GetField(fields, i++));
                result.analog_vbat_volts = ParseDouble(GetField(fields, i++));
                result.analog_tvdd_volt = ParseDouble(GetField(fields, i++));
                result.analog_v_class_e_volts = ParseDouble(GetField(fields, i++));
                result.analog_5v0_volts = ParseDouble(GetField(fields, i++));
                result.analog_p12v0_volts = ParseDouble(GetField(fields, i++));
                result.analog_m12v0_volts = ParseDouble(GetField(fields, i++));
                result.analog_cmp_dac_volts = ParseDouble(GetField(fields, i++));
                result.analog_inamp_vocm_volts = ParseDouble(GetField(fields, i++));
                result.analog_rf_amp_volts = ParseDouble(GetField(fields, i++));
                result.analog_odo_sig_offset_volts = ParseDouble(GetField(fields, i++));
                result.analog_odo_sig_amp_volts = ParseDouble(GetField(fields, i++));
                result.i2c1_slv_board_ts_degrees_c = ParseDouble(GetField(fields, i++));
                result.analog_cpu_tj_degrees_c = ParseDouble(GetField(fields, i++));

                return result;
            }
            else
            {
                // Version 2
                MonitorDataSharpZ3 result = new MonitorDataSharpZ3();
                // This layout starts with vbat rather than the 3.3 V reading and has a vhal value,
                // so its indices differ from the first layout.
                int i = 0;
                result.analog_vbat_volts = ParseDouble(GetField(fields, i++));
                result.analog_3v3_volts = ParseDouble(GetField(fields, i++));
                result.analog_p12v0_volts = ParseDouble(GetField(fields, i++));
                result.analog_m12v0_volts = ParseDouble(GetField(fields, i++));
                result.analog_cmp_dac_volts = ParseDouble(GetField(fields, i++));
                result.analog_inamp_vocm_volts = ParseDouble(GetField(fields, i++));
                result.analog_vhal_volts = ParseDouble(GetField(fields, i++));
                result.analog_odo_sig_offset_volts = ParseDouble(GetField(fields, i++));
                result.analog_odo_sig_amp_volts = ParseDouble(GetField(fields, i++));
                result.i2c1_slv_board_ts_degrees_c = ParseDouble(GetField(fields, i++));
                result.analog_cpu_tj_degrees_c = ParseDouble(GetField(fields, i++));

                return result;
            }
        }
    }
}
