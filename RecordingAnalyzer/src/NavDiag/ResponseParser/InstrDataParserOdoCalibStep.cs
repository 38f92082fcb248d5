/*
 * Decodes a fixed 19-byte binary record describing one odometer calibration step. ParseInstrData
 * reads the big-endian header. It returns null silently for a foreign source line and with a
 * warning for a wrong length, then fills an InstrDataOdoCalibStep from the body in wire order.
 */
using System.IO;
using System.Reflection;
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    internal class InstrDataParserOdoCalibStep : IInstrDataParser
    {
        private const string PROP_KEY_SRC_LINE = "InstrDataParserOdoCalibStep.source_line";
        private const int DEFAULT_INSTR_DATA_SRC_LINE = 1333;
        private const int PAYLOAD_LENGTH = 19;
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public int SourceLine { get; set; } = DEFAULT_INSTR_DATA_SRC_LINE;

        public byte Category => InstrData.WEBS_INSTR_CATEGORY_ODO;

        public byte RecordType => InstrData.WEBS_INSTR_RECORD_BYTES;

        public void Initialize(Core.Properties metadata)
        {
            // Must run before parsing for a configured source line to replace the default 1333.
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

                // Length is checked only after the source line, so records meant for the other
                // parsers sharing this category never log this warning.
                if (payloadLength != PAYLOAD_LENGTH)
                {
                    LOGGER.Warn("Bad payload length: " + payloadLength + ", expecting " + PAYLOAD_LENGTH);
                    return null;
                }

                // The body is 1+4+4+2+2+4 = 17 bytes, which with the 2-byte source line gives
                // PAYLOAD_LENGTH 19.
                var instrData = new InstrDataOdoCalibStep
                {
                    flags = (reader.ReadByte() & 0xFF) != 0,
                    stable_time = reader.ReadUInt32(),
                    speed_mmps = reader.ReadUInt32(),
                    odo_sig_min_mv = reader.ReadUInt16(),
                    odo_sig_max_mv = reader.ReadUInt16(),
                    mid_mean = reader.ReadUInt32()
                };

                return instrData;
            }
        }
    }
}
