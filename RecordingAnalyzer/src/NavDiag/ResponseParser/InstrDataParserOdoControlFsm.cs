/*
 * Decodes a fixed 7-byte binary record of odometer control state-machine values: a state byte, a
 * flag, a gain index and an offset. The big-endian header is checked first. A foreign source line
 * returns null quietly, and a wrong length logs a warning and returns null.
 */
using System.IO;
using System.Reflection;
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    internal class InstrDataParserOdoControlFsm : IInstrDataParser
    {
        private const string PROP_KEY_SRC_LINE = "InstrDataParserOdoControlFsm.source_line";
        private const int DEFAULT_INSTR_DATA_SRC_LINE = 1851;
        private const int PAYLOAD_LENGTH = 7;
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public int SourceLine { get; set; } = DEFAULT_INSTR_DATA_SRC_LINE;

        public byte Category => InstrData.WEBS_INSTR_CATEGORY_ODO;

        public byte RecordType => InstrData.WEBS_INSTR_RECORD_BYTES;

        public void Initialize(Core.Properties metadata)
        {
            SourceLine = metadata.GetProperty(PROP_KEY_SRC_LINE, DEFAULT_INSTR_DATA_SRC_LINE);
        }

        public InstrData ParseInstrData(byte[] buffer, int offset, int length)
        {
            using (var reader = new BinaryReader(new MemoryStream(buffer, offset, length)))
            {
                // Skips the first two header bytes unread; only the length and the source line are
                // checked.
                reader.ReadByte();
                reader.ReadByte();

                int payloadLength = (reader.ReadByte() & 0xFF) << 8 | reader.ReadByte() & 0xFF;
                int sourceLine = (reader.ReadByte() & 0xFF) << 8 | reader.ReadByte() & 0xFF;

                if (SourceLine != sourceLine)
                {
                    return null;
                }

                // Length is checked only after the source line, so records for other parsers never
                // trigger this warning.
                if (payloadLength != PAYLOAD_LENGTH)
                {
                    LOGGER.Warn("Bad payload length: " + payloadLength + ", expecting " + PAYLOAD_LENGTH);
                    return null;
                }

                // The body is 1+1+1+2 = 5 bytes plus the 2-byte source line, giving 7. flags
                // becomes true for any nonzero byte, and odo_offset is read little-endian.
                var instrData = new InstrDataOdoControlFsm
                {
                    state = reader.ReadByte(),
                    flags = (reader.ReadByte() & 0xFF) != 0,
                    odo_gain_idx = reader.ReadByte(),
                    odo_offset = reader.ReadUInt16()
                };

                return instrData;
            }
        }
    }
}
