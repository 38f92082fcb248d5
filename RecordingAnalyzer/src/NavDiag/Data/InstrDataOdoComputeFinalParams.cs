/*
 * Holds the final odometer parameter computation as one instrumentation record of intermediate and
 * final values. The values are amplitude, gain, hysteresis, mid and offset. All fields default to
 * 0 when unset.
 */
using System;

namespace RecordingAnalyzer.NavDiag.Data
{
    class InstrDataOdoComputeFinalParams : InstrData
    {
        public InstrDataOdoComputeFinalParams() : base()
        {
        }

        /// <summary>
        /// Amplitude values run from the maximum and the threshold to the stat amplitude and its
        /// adjusted form.
        /// </summary>
        public UInt32 amp_max { get; set; }
        public UInt32 dig_sig_hyst_frac { get; set; }
        public UInt32 amp_thres { get; set; }
        /// <summary>
        /// The nominal and stat gain values come with their ratio.
        /// </summary>
        public UInt32 gain_nom { get; set; }
        public UInt32 gain_stat { get; set; }
        public UInt32 gain_ratio { get; set; }
        public UInt32 amp_stat { get; set; }
        public UInt32 amp_stat_adj { get; set; }
        public UInt32 hyst_calc { get; set; }
        public UInt32 hyst_adj_fact { get; set; }
        public UInt32 hyst { get; set; }
        /// <summary>
        /// This is the only signed field, so it can hold a negative error.
        /// </summary>
        public Int32 delta_err { get; set; }
        /// <summary>
        /// The stat and nominal mid and offset values, plus the configured offset correction.
        /// </summary>
        public UInt32 mid_stat { get; set; }
        public UInt32 offset_stat { get; set; }
        public UInt32 mid_mean { get; set; }
        public UInt32 offset_nom { get; set; }
        public UInt32 cfg_odo_off_cor { get; set; }
    }
}
