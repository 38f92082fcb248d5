/*
 * Decodes one binary instrumentation record holding a timestamp, two speed readings, a provider id
 * and a time delta. Initialize may first replace the expected source line from metadata.
 * ParseInstrData then reads a big-endian header. It returns null quietly for a foreign source
 * line, and logs a warning and returns null for a wrong length, before it reads the body.
 */
using System.IO;
using System.Reflection;
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    internal class InstrDataParserCanbusProcessOneRxMsg : IInstrDataParser
    {
        private const string PROP_KEY_SRC_LINE = "InstrDataParserCanbusProcessOneRxMsg.source_line";
        /// <summary>
        /// Expected source-line tag when metadata supplies none; header bytes 0x01 0xA1 decode to
        /// this value.
        /// </summary>
        private const int DEFAULT_INSTR_DATA_SRC_LINE = 417;
        private const int PAYLOAD_LENGTH = 14;
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public int SourceLine { get; set; } = DEFAULT_INSTR_DATA_SRC_LINE;

        public byte Category => InstrData.WEBS_INSTR_CATEGORY_CANBUS;

        public byte RecordType => InstrData.WEBS_INSTR_RECORD_BYTES;

        public void Initialize(Core.Properties metadata)
        {
            SourceLine = metadata.GetProperty(PROP_KEY_SRC_LINE, DEFAULT_INSTR_DATA_SRC_LINE);
        }

        /// <summary>
        /// A buffer slice shorter than the header or body makes the BinaryReader reads throw rather
        /// than return null.
        /// </summary>
        public InstrData ParseInstrData(byte[] buffer, int offset, int length)
        {
            using (var reader = new BinaryReader(new MemoryStream(buffer, offset, length)))
            {
                // The first two header bytes are skipped without any check.
                reader.ReadByte();
                reader.ReadByte();

                // Header fields are big-endian, so bytes 0x00 0x0E give payloadLength 14; the body
                // fields below are read little-endian by BinaryReader.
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

                // The body is 4+2+2+2+2 = 12 bytes, which with the 2-byte source line makes
                // PAYLOAD_LENGTH 14; the order of these reads is the wire order.
                var instrData = new InstrDataCanbusProcessOneRxMsg
                {
                    timestamp = reader.ReadUInt32(),
                    obd2_speed_kph = reader.ReadInt16(),
                    effective_speed_kph = reader.ReadInt16(),
                    provider_id = reader.ReadUInt16(),
                    deltaTimeMs = reader.ReadUInt16()
                };

                return instrData;
            }
        }
    }
}
