/*
 * Writes one row per pulse output update item found in InstrumentationStats records. Each row
 * holds the item's tick counts, periods, multiplier, distance per tick, mobility flags, tick
 * frequency and acceleration values, and control values. Other item types in the same record are
 * skipped, and nothing is kept between records apart from the data flag.
 */
using System.Reflection;
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.Processor
{
    class GraphInstrPulseOutUpdate : BaseGraphProcessor
    {
        private const string DATA_FILE_NAME = "nav-diag_instr-pulse-out-update.tsv";

        public GraphInstrPulseOutUpdate() : base(DATA_FILE_NAME)
        {
        }

        public override void Process()
        {
            InstrumentationStats data = _procCtxt.ParsedRecord as InstrumentationStats;
            if (data == null || data.ParsedInstrData.Count == 0)
            {
                return;
            }

            // Items are written in stored order, so several rows from one record keep their
            // sequence.
            foreach (InstrData instrData in data.ParsedInstrData)
            {
                var instrDataPulseOutUpdate = instrData as InstrDataPulseOutUpdate;
                if (instrDataPulseOutUpdate != null)
                {
                    // Set on the first matching item and never cleared.
                    _hasData = true;
                    WriteInstrData(instrDataPulseOutUpdate);
                }
            }
        }
        
        /// <summary>
        /// Fields are copied as they are, with no unit conversion, one row per item.
        /// </summary>
        private void WriteInstrData(InstrDataPulseOutUpdate data)
        {
            // All items of one record share this elapsed time.
            WriteField(((NavDiagProcessContext) _procCtxt).ElapsedTimeInSec);
            WriteField(data.was_mobile);
            WriteField(data.new_input_ticks);
            WriteField(data.total_period_us);
            WriteField(data.time_since_last_tick_us);
            WriteField(data.output_ticks_raw);
            WriteField(data.first_pulse_period_us);
            WriteField(data.tick_multiplier);
            WriteField(data.mm_per_tick);
            WriteField(data.total_input_ticks);
            WriteField(data.total_output_ticks);
            WriteField(data.new_output_ticks);
            WriteField(data.pid);
            WriteField(data.is_mobile);
            WriteField(data.tick_freq_0_1_hz);
            WriteField(data.tick_freq_0_1_hz_avg);
            WriteField(data.tick_accel_0_1_hz_s);
            WriteField(data.tick_accel_0_1_hz_s_avg);
            WriteField(data.control_freq_0_1_hz);
            WriteField(data.control_us);
            WriteLine();
        }

        /// <summary>
        /// Twenty headers, matching the twenty fields written per row in WriteInstrData. Both lists
        /// must change together.
        /// </summary>
        protected override void WriteHeaders()
        {
            WriteField("ElapsedTimeInSec");
            WriteField("was_mobile");
            WriteField("new_input_ticks");
            WriteField("total_period_us");
            WriteField("time_since_last_tick_us");
            WriteField("output_ticks_raw");
            WriteField("first_pulse_period_us");
            WriteField("tick_multiplier");
            WriteField("mm_per_tick");
            WriteField("total_input_ticks");
            WriteField("total_output_ticks");
            WriteField("new_output_ticks");
            WriteField("pid");
            WriteField("is_mobile");
            WriteField("tick_freq_0_1_hz");
            WriteField("tick_freq_0_1_hz_avg");
            WriteField("tick_accel_0_1_hz_s");
            WriteField("tick_accel_0_1_hz_s_avg");
            WriteField("control_freq_0_1_hz");
            WriteField("control_us");
            WriteLine();
        }

        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
