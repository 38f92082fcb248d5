/*
 * Abstract base for parsed instrumentation records, carrying byte codes for record categories and
 * record layouts.
 */
namespace RecordingAnalyzer.NavDiag.Data
{
    public abstract class InstrData
    {
        /// <summary>
        /// Category codes are distinct powers of two from 1 to 64, so several can be OR-ed into one
        /// byte mask; for example, GPS plus ODO gives 1 | 16 = 17.
        /// </summary>
        public const byte WEBS_INSTR_CATEGORY_GPS = 1;
        public const byte WEBS_INSTR_CATEGORY_PULSE_OUT = 2;
        public const byte WEBS_INSTR_CATEGORY_SPEED_PULSE = 4;
        public const byte WEBS_INSTR_CATEGORY_UIP = 8;
        public const byte WEBS_INSTR_CATEGORY_ODO = 16;
        public const byte WEBS_INSTR_CATEGORY_CANBUS = 32;
        public const byte WEBS_INSTR_CATEGORY_ODO_TICKS = 64;

        /// <summary>
        /// Layout codes are plain numbers, not bit flags, and 11 follows 1 with nothing between.
        /// </summary>
        public const byte WEBS_INSTR_RECORD_U16 = 0;
        public const byte WEBS_INSTR_RECORD_U16_U16 = 1;
        public const byte WEBS_INSTR_RECORD_BYTES = 11;

        
    }
}
