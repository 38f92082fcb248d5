/*
 * Decodes a fixed-length binary record describing one update of the pulse output: input and output
 * tick counts, periods, tick frequency and acceleration values, control output and mobility flags.
 * ParseInstrData checks the big-endian header against SourceLine and PAYLOAD_LENGTH. It then reads
 * nineteen fields in wire order into an InstrDataPulseOutUpdate.
 */
using System.IO;
using System.Reflection;
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    internal class InstrDataParserPulseOutUpdate : IInstrDataParser
    {
        private const string PROP_KEY_SRC_LINE = "InstrDataParserPulseOutUpdate.source_line";
        private const int DEFAULT_INSTR_DATA_SRC_LINE = 528;
        private const int PAYLOAD_LENGTH = 65;
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public int SourceLine { get; set; } = DEFAULT_INSTR_DATA_SRC_LINE;

        /// <summary>
        /// Category and RecordType identify the record family; SourceLine must also match before
        /// the body is read.
        /// </summary>
        public byte Category => InstrData.WEBS_INSTR_CATEGORY_PULSE_OUT;

        public byte RecordType => InstrData.WEBS_INSTR_RECORD_BYTES;

        public void Initialize(Core.Properties metadata)
        {
            SourceLine = metadata.GetProperty(PROP_KEY_SRC_LINE, DEFAULT_INSTR_DATA_SRC_LINE);
        }

        public InstrData ParseInstrData(byte[] buffer, int offset, int length)
        {
            using (var reader = new BinaryReader(new MemoryStream(buffer, offset, length)))
            {
                reader.ReadByte();
                reader.ReadByte();

                // Header bytes 2 and 3 hold the big-endian payload length, and bytes 4 and 5 the
                // big-endian source line; 0x02 0x10 decodes to 528.
                int payloadLength = (reader.ReadByte() & 0xFF) << 8 | reader.ReadByte() & 0xFF;
                int sourceLine = (reader.ReadByte() & 0xFF) << 8 | reader.ReadByte() & 0xFF;

                if (SourceLine != sourceLine)
                {
                    return null;
                }

                if (payloadLength != PAYLOAD_LENGTH)
                {
                    LOGGER.Warn("Bad payload length: " + payloadLength + ", expecting " + PAYLOAD_LENGTH);
                    return null;
                }

                // Reads mix 1-, 2- and 4-byte widths, signed and unsigned, all little-endian. The
                // order of these initializers is the wire order, so inserting or swapping a line
                // misreads every later field.
                var instrData = new InstrDataPulseOutUpdate
                {
                    was_mobile = (reader.ReadByte() & 0xFF) != 0,
                    new_input_ticks = reader.ReadUInt32(),
                    total_period_us = reader.ReadUInt32(),
                    time_since_last_tick_us = reader.ReadUInt32(),
                    output_ticks_raw = reader.ReadUInt16(),
                    first_pulse_period_us = reader.ReadUInt32(),
                    tick_multiplier = reader.ReadByte(),
                    mm_per_tick = reader.ReadUInt32(),
                    total_input_ticks = reader.ReadUInt32(),
                    total_output_ticks = reader.ReadUInt32(),
                    new_output_ticks = reader.ReadUInt16(),
                    pid = reader.ReadInt32(),
                    is_mobile = (reader.ReadByte() & 0xFF) != 0,
                    tick_freq_0_1_hz = reader.ReadInt32(),
                    tick_freq_0_1_hz_avg = reader.ReadInt32(),
                    tick_accel_0_1_hz_s = reader.ReadInt32(),
                    tick_accel_0_1_hz_s_avg = reader.ReadInt32(),
                    control_freq_0_1_hz = reader.ReadInt32(),
                    control_us = reader.ReadUInt32()
                };

                return instrData;
            }
        }
    }
}
