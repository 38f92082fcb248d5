/*
 * Decodes a variable-length binary record that holds a system tick followed by a run of 16-bit
 * wheel-tick periods. ParseInstrData reads the big-endian header and ignores records whose source
 * line differs from SourceLine. It rejects payloads shorter than the fixed part and sizes the
 * period array from the payload length.
 */
using System.IO;
using System.Reflection;
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    internal class InstrDataParserOdoWheelTickPeriods : IInstrDataParser
    {
        private const string PROP_KEY_SRC_LINE = "InstrDataParserOdoWheelTickPeriods.source_line";
        private const int DEFAULT_INSTR_DATA_SRC_LINE = 786;
        private const int MIN_PAYLOAD_LENGTH = 6;
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public int SourceLine { get; set; } = DEFAULT_INSTR_DATA_SRC_LINE;

        public byte Category => InstrData.WEBS_INSTR_CATEGORY_ODO_TICKS;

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

                int payloadLength = (reader.ReadByte() & 0xFF) << 8 | reader.ReadByte() & 0xFF;
                int sourceLine = (reader.ReadByte() & 0xFF) << 8 | reader.ReadByte() & 0xFF;

                if (SourceLine != sourceLine)
                {
                    return null;
                }

                // Six bytes is the 2-byte source line plus the 4-byte SystemTick, so a payload of
                // exactly 6 yields an empty period array.
                if (payloadLength < MIN_PAYLOAD_LENGTH)
                {
                    LOGGER.Warn("Bad payload length: " + payloadLength + ", expecting at least " + MIN_PAYLOAD_LENGTH);
                    return null;
                }

                var instrData = new InstrDataOdoWheelTickPeriods();
                instrData.SystemTick = reader.ReadUInt32();

                // Integer division: payloadLength 14 gives (14-6)/2 = 4 periods, while an odd
                // length such as 15 gives 3 and leaves the last byte unread.
                int count = (payloadLength - MIN_PAYLOAD_LENGTH) / 2;
                instrData.WheelTickPeriods = new ushort[count];
                for (int i = 0; i < count; i++)
                {
                    // Each period is read little-endian by BinaryReader, unlike the big-endian
                    // header.
                    instrData.WheelTickPeriods[i] = reader.ReadUInt16();
                }

                return instrData;
            }
        }
    }
}
