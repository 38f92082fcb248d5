/*
 * Holds one pulse-output update sample. It records whether the unit was mobile before and after
 * the update, input and output tick counts, and their totals. It also holds period and timing
 * values in microseconds, the tick multiplier, and frequency and acceleration values with their
 * averages. All fields are non-nullable and default to 0 or false.
 */
using System;

namespace RecordingAnalyzer.NavDiag.Data
{
    class InstrDataPulseOutUpdate : InstrData
    {
        public InstrDataPulseOutUpdate() : base()
        {
        }

        public bool was_mobile{ get; set; }
        public UInt32 new_input_ticks{ get; set; }
        public UInt32 total_period_us{ get; set; }
        public UInt32 time_since_last_tick_us{ get; set; }
        /// <summary>
        /// Both this field and new_output_ticks are 16-bit, while the totals are 32-bit.
        /// </summary>
        public UInt16 output_ticks_raw{ get; set; }
        public UInt32 first_pulse_period_us{ get; set; }
        public byte tick_multiplier{ get; set; }
        public UInt32 mm_per_tick{ get; set; }
        public UInt32 total_input_ticks{ get; set; }
        public UInt32 total_output_ticks{ get; set; }
        public UInt16 new_output_ticks{ get; set; }
        public Int32 pid{ get; set; }
        public bool is_mobile{ get; set; }
        /// <summary>
        /// Frequency and acceleration are named in units of 0.1 Hz and 0.1 Hz per second and are
        /// signed, so a value can be negative.
        /// </summary>
        public Int32 tick_freq_0_1_hz{ get; set; }
        public Int32 tick_freq_0_1_hz_avg{ get; set; }
        public Int32 tick_accel_0_1_hz_s{ get; set; }
        public Int32 tick_accel_0_1_hz_s_avg{ get; set; }
        public Int32 control_freq_0_1_hz{ get; set; }
        public UInt32 control_us{ get; set; }
    }
}
