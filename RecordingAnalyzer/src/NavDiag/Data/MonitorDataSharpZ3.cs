/*
 * Holds one monitor sample of nullable doubles. Null means no value was set.
 */
namespace RecordingAnalyzer.NavDiag.Data
{
    class MonitorDataSharpZ3
    {
        public MonitorDataSharpZ3()
        {
        }

        /// <summary>
        /// The supply and analog values are named in volts: battery, 3v3, plus and minus 12 V, and
        /// the DAC, amplifier and odometer signal points.
        /// </summary>
        public double? analog_vbat_volts
        {
            get;
            set;
        }

        public double? analog_3v3_volts
        {
            get;
            set;
        }

        public double? analog_p12v0_volts
        {
            get;
            set;
        }

        public double? analog_m12v0_volts
        {
            get;
            set;
        }

        public double? analog_cmp_dac_volts
        {
            get;
            set;
        }

        public double? analog_inamp_vocm_volts
        {
            get;
            set;
        }

        public double? analog_vhal_volts
        {
            get;
            set;
        }

        public double? analog_odo_sig_offset_volts
        {
            get;
            set;
        }

        public double? analog_odo_sig_amp_volts
        {
            get;
            set;
        }

        /// <summary>
        /// The last two properties are temperatures named in degrees C, one from the board sensor
        /// and one from the CPU.
        /// </summary>
        public double? i2c1_slv_board_ts_degrees_c
        {
            get;
            set;
        }

        public double? analog_cpu_tj_degrees_c
        {
            get;
            set;
        }
    }
}
