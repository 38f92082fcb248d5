/*
 * Writes one tab-separated row of analog supply voltages and temperatures per MonitorDataSharpZ3
 * record, prefixed by the elapsed time in seconds, for graphing. Records of any other type are
 * skipped, and _hasData is set once a matching record is written.
 */
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.Processor
{
    internal class GraphMonitorDataSharpZ3 : BaseGraphProcessor
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private const string DATA_FILE_NAME = "nav-diag_monitor-data-sharp-z3.tsv";

        public GraphMonitorDataSharpZ3() : base(DATA_FILE_NAME)
        {
        }

        public override void Process()
        {
            MonitorDataSharpZ3 data = _procCtxt.ParsedRecord as MonitorDataSharpZ3;
            if (data == null)
            {
                return;
            }
            _hasData = true;

            // The elapsed-time column comes from the NavDiag context, so the shared context must
            // be a NavDiagProcessContext or this explicit cast throws.
            WriteField(((NavDiagProcessContext)_procCtxt).ElapsedTimeInSec);
            WriteField(data.analog_vbat_volts);
            WriteField(data.analog_3v3_volts);
            WriteField(data.analog_p12v0_volts);
            WriteField(data.analog_m12v0_volts);
            WriteField(data.analog_cmp_dac_volts);
            WriteField(data.analog_inamp_vocm_volts);
            WriteField(data.analog_vhal_volts);
            WriteField(data.analog_odo_sig_offset_volts);
            WriteField(data.analog_odo_sig_amp_volts);
            WriteField(data.i2c1_slv_board_ts_degrees_c);
            WriteField(data.analog_cpu_tj_degrees_c);

            WriteLine();
        }

        /// <summary>
        /// Header names must stay in the same order and count as the values written by Process, or
        /// the columns will be mislabelled.
        /// </summary>
        protected override void WriteHeaders()
        {
            WriteField("ElapsedTimeInSec");
            WriteField("analog_vbat_volts");
            WriteField("analog_3v3_volts");
            WriteField("analog_p12v0_volts");
            WriteField("analog_m12v0_volts");
            WriteField("analog_cmp_dac_volts");
            WriteField("analog_inamp_vocm_volts");
            WriteField("analog_vhal_volts");
            WriteField("analog_odo_sig_offset_volts");
            WriteField("analog_odo_sig_amp_volts");
            WriteField("i2c1_slv_board_ts_degrees_c");
            WriteField("analog_cpu_tj_degrees_c");

            WriteLine();
        }
    }
}
