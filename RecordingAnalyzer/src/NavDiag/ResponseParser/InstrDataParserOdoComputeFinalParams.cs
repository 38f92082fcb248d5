/*
 * Decodes a fixed 46-byte binary record of odometer parameters computed at the end of calibration.
 * Initialize may set SourceLine from metadata first. ParseInstrData checks the big-endian header
 * and, if the source line and length match, reads seventeen fields in wire order into an
 * InstrDataOdoComputeFinalParams.
 */
using System.IO;
using System.Reflection;
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    internal class InstrDataParserOdoComputeFinalParams : IInstrDataParser
    {
        private const string PROP_KEY_SRC_LINE = "InstrDataParserOdoComputeFinalParams.source_line";
        private const int DEFAULT_INSTR_DATA_SRC_LINE = 1463;
        private const int PAYLOAD_LENGTH = 46;
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public int SourceLine { get; set; } = DEFAULT_INSTR_DATA_SRC_LINE;

        /// <summary>
        /// Shares Category and RecordType with the calib-step and control-FSM parsers, so the
        /// source-line check in ParseInstrData is what tells these records apart.
        /// </summary>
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
                reader.ReadByte();
                reader.ReadByte();

                int payloadLength = (reader.ReadByte() & 0xFF) << 8 | reader.ReadByte() & 0xFF;
                int sourceLine = (reader.ReadByte() & 0xFF) << 8 | reader.ReadByte() & 0xFF;

                // A different source line means the record belongs to another parser, so null is
                // returned without a warning.
                if (SourceLine != sourceLine)
                {
                    return null;
                }

                if (payloadLength != PAYLOAD_LENGTH)
                {
                    LOGGER.Warn("Bad payload length: " + payloadLength + ", expecting " + PAYLOAD_LENGTH);
                    return null;
                }

                // Field order and widths must match the wire layout exactly: 44 body bytes of
                // mixed 1-, 2- and 4-byte little-endian reads plus the 2-byte source line make the
                // 46 checked above. Reordering any line shifts every later field.
                var instrData = new InstrDataOdoComputeFinalParams
                {
                    amp_max = reader.ReadUInt16(),
                    dig_sig_hyst_frac = reader.ReadByte(),
                    amp_thres = reader.ReadUInt16(),
                    gain_nom = reader.ReadUInt32(),
                    gain_stat = reader.ReadUInt32(),
                    gain_ratio = reader.ReadUInt32(),
                    amp_stat = reader.ReadUInt16(),
                    amp_stat_adj = reader.ReadUInt16(),
                    hyst_calc = reader.ReadUInt16(),
                    hyst_adj_fact = reader.ReadUInt32(),
                    hyst = reader.ReadUInt16(),
                    delta_err = reader.ReadInt16(),
                    mid_stat = reader.ReadUInt32(),
                    offset_stat = reader.ReadUInt16(),
                    mid_mean = reader.ReadUInt32(),
                    offset_nom = reader.ReadUInt16(),
                    cfg_odo_off_cor = reader.ReadByte()
                };

                return instrData;
            }
        }
    }
}
