/*
 * Holds one set of voltage and temperature readings. Every reading is a nullable double, so a
 * reading missing from a record stays null rather than reading as zero.
 */
using System;

namespace RecordingAnalyzer.NavDiag.Data
{
    class MonitorData
    {
        /// <summary>
        /// The constructor sets nothing, so every reading starts as null.
        /// </summary>
        public MonitorData()
        {
        }

        public Double? analog_vbat_3v3_volts { get; set; }
        public Double? analog_vbat_volts { get; set; }
        public Double? analog_tvdd_volt { get; set; }
        public Double? analog_v_class_e_volts { get; set; }
        public Double? analog_5v0_volts { get; set; }
        public Double? analog_p12v0_volts { get; set; }
        public Double? analog_m12v0_volts { get; set; }
        public Double? analog_cmp_dac_volts { get; set; }
        public Double? analog_inamp_vocm_volts { get; set; }
        public Double? analog_rf_amp_volts { get; set; }
        public Double? analog_odo_sig_offset_volts { get; set; }
        public Double? analog_odo_sig_amp_volts { get; set; }
        /// <summary>
        /// These last two readings are temperatures, going by their degrees_c suffix, not voltages.
        /// </summary>
        public Double? i2c1_slv_board_ts_degrees_c { get; set; }
        public Double? analog_cpu_tj_degrees_c { get; set; }
    }
}
