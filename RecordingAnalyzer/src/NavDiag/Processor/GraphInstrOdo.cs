/*
 * Writes one row per odometer calibration item found in InstrumentationStats records: control
 * state-machine items, calibration step items and final parameter items. All three share one
 * 28-column layout. Each row fills the columns for its item's own type and writes the other groups
 * as empty fields. WriteHeaders and WriteInstrData must list the columns in the same order,
 * because nothing else ties a value to its header.
 */
using System.Reflection;
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.Processor
{
    class GraphInstrOdo : BaseGraphProcessor
    {
        private const string DATA_FILE_NAME = "nav-diag_instr-odo.tsv";

        public GraphInstrOdo() : base(DATA_FILE_NAME)
        {
        }

        public override void Process()
        {
            InstrumentationStats data = _procCtxt.ParsedRecord as InstrumentationStats;
            if (data == null || data.ParsedInstrData.Count == 0)
            {
                return;
            }

            // Items of other types are skipped. Matching items are written in their stored order,
            // so the rows keep the recorded sequence.
            foreach (InstrData instrData in data.ParsedInstrData)
            {
                // Each 'as' gives null unless the item is of that type, which is how
                // WriteInstrData knows which column group to fill.
                var instrDataOdoControlFsm = instrData as InstrDataOdoControlFsm;
                var instrDataOdoCalibStep = instrData as InstrDataOdoCalibStep;
                var instrDataOdoComputeFinalParams = instrData as InstrDataOdoComputeFinalParams;
                if (instrDataOdoControlFsm != null ||
                    instrDataOdoCalibStep != null ||
                    instrDataOdoComputeFinalParams != null)
                {
                    _hasData = true;
                    WriteInstrData(instrDataOdoControlFsm, instrDataOdoCalibStep, instrDataOdoComputeFinalParams);
                }
            }
        }
        
        private void WriteInstrData(InstrDataOdoControlFsm controlFsm, InstrDataOdoCalibStep calibStep,
                                    InstrDataOdoComputeFinalParams finalParams)
        {
            // Rows from the same record share this value, so several rows can carry the same
            // elapsed time.
            WriteField(((NavDiagProcessContext) _procCtxt).ElapsedTimeInSec);
            // First group, four columns: state, flags, gain index and offset from the control
            // state-machine item.
            if (controlFsm != null)
            {
                WriteField(controlFsm.state);
            }
            else
            {
                // Empty fields keep the column count fixed so that later values stay under their
                // headers.
                WriteField("");
            }
            if (controlFsm != null)
            {
                WriteField(controlFsm.flags);
            }
            else
            {
                WriteField("");
            }
            if (controlFsm != null)
            {
                WriteField(controlFsm.odo_gain_idx);
            }
            else
            {
                WriteField("");
            }
            if (controlFsm != null)
            {
                WriteField(controlFsm.odo_offset);
            }
            else
            {
                WriteField("");
            }
            // Second group, six columns from the calibration step item, ending with its own
            // mid_mean.
            if (calibStep != null)
            {
                WriteField(calibStep.flags);
            }
            else
            {
                // For a control or final-parameter item, all six of these columns are written
                // empty.
                WriteField("");
            }
            if (calibStep != null)
            {
                WriteField(calibStep.stable_time);
            }
            else
            {
                WriteField("");
            }
            if (calibStep != null)
            {
                WriteField(calibStep.speed_mmps);
            }
            else
            {
                WriteField("");
            }
            if (calibStep != null)
            {
                WriteField(calibStep.odo_sig_min_mv);
            }
            else
            {
                WriteField("");
            }
            if (calibStep != null)
            {
                WriteField(calibStep.odo_sig_max_mv);
            }
            else
            {
                WriteField("");
            }
            if (calibStep != null)
            {
                WriteField(calibStep.mid_mean);
            }
            else
            {
                WriteField("");
            }
            // Third group, seventeen columns from the final parameters item. Its mid_mean is the
            // third field from the end of this group, separate from the calibration step's
            // mid_mean.
            if (finalParams != null)
            {
                WriteField(finalParams.amp_max);
            }
            else
            {
                // A control or calibration step item leaves all seventeen of these columns empty.
                WriteField("");
            }
            if (finalParams != null)
            {
                WriteField(finalParams.dig_sig_hyst_frac);
            }
            else
            {
                WriteField("");
            }
            if (finalParams != null)
            {
                WriteField(finalParams.amp_thres);
            }
            else
            {
                WriteField("");
            }
            if (finalParams != null)
            {
                WriteField(finalParams.gain_nom);
            }
            else
            {
                WriteField("");
            }
            if (finalParams != null)
            {
                WriteField(finalParams.gain_stat);
            }
            else
            {
                WriteField("");
            }
            if (finalParams != null)
            {
                WriteField(finalParams.gain_ratio);
            }
            else
            {
                WriteField("");
            }
            if (finalParams != null)
            {
                WriteField(finalParams.amp_stat);
            }
            else
            {
                WriteField("");
            }
            if (finalParams != null)
            {
                WriteField(finalParams.amp_stat_adj);
            }
            else
            {
                WriteField("");
            }
            if (finalParams != null)
            {
                WriteField(finalParams.hyst_calc);
            }
            else
            {
                WriteField("");
            }
            if (finalParams != null)
            {
                WriteField(finalParams.hyst_adj_fact);
            }
            else
            {
                WriteField("");
            }
            if (finalParams != null)
            {
                WriteField(finalParams.hyst);
            }
            else
            {
                WriteField("");
            }
            if (finalParams != null)
            {
                WriteField(finalParams.delta_err);
            }
            else
            {
                WriteField("");
            }
            if (finalParams != null)
            {
                WriteField(finalParams.mid_stat);
            }
            else
            {
                WriteField("");
            }
            if (finalParams != null)
            {
                WriteField(finalParams.offset_stat);
            }
            else
            {
                WriteField("");
            }
            if (finalParams != null)
            {
                WriteField(finalParams.mid_mean);
            }
            else
            {
                WriteField("");
            }
            if (finalParams != null)
            {
                WriteField(finalParams.offset_nom);
            }
            else
            {
                WriteField("");
            }
            if (finalParams != null)
            {
                WriteField(finalParams.cfg_odo_off_cor);
            }
            else
            {
                WriteField("");
            }
            // Example: a calibration step item gives the elapsed time, four empty fields, its six
            // values and seventeen empty fields, 28 fields in all.
            WriteLine();
        }

        /// <summary>
        /// Twenty-eight headers, matching the fields written per row.
        /// </summary>
        protected override void WriteHeaders()
        {
            WriteField("ElapsedTimeInSec");
            WriteField("odo_control_fsm.state");
            WriteField("odo_control_fsm.flags");
            WriteField("odo_gain_idx");
            WriteField("odo_offset");
            // Only the first header of each group carries the item's prefix, here and at
            // odo_compute_final_params.amp_max. The rest are bare field names.
            WriteField("odo_calib_step.flags");
            WriteField("stable_time");
            WriteField("speed_mmps");
            WriteField("odo_sig_min_mv");
            WriteField("odo_sig_max_mv");
            // mid_mean appears twice in the header, here for the calibration step and again below
            // for the final parameters, so a reader must tell the two apart by position.
            WriteField("mid_mean");
            WriteField("odo_compute_final_params.amp_max");
            WriteField("dig_sig_hyst_frac");
            WriteField("amp_thres");
            WriteField("gain_nom");
            WriteField("gain_stat");
            WriteField("gain_ratio");
            WriteField("amp_stat");
            WriteField("amp_stat_adj");
            WriteField("hyst_calc");
            WriteField("hyst_adj_fact");
            WriteField("hyst");
            WriteField("delta_err");
            WriteField("mid_stat");
            WriteField("offset_stat");
            // Second mid_mean column, taken from the final parameters item.
            WriteField("mid_mean");
            WriteField("offset_nom");
            WriteField("cfg_odo_off_cor");
            WriteLine();
        }

        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
