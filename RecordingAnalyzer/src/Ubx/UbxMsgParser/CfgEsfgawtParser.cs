/*
 * Decodes the fixed 52-byte payload for key 0x062D into a CfgEsfgawtData record, reading fields in
 * order with a little-endian BinaryReader over the given slice. Any other length logs a warning
 * and returns null.
 */
using log4net;
using RecordingAnalyzer.Ubx.Data;
using System;
using System.IO;
using System.Reflection;

namespace RecordingAnalyzer.Ubx.UbxMsgParser
{
    class CfgEsfgawtParser : IUbxMsgParser
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const UInt16 UBX_MSG_TYPE = 0x062D;
        /// <summary>
        /// The field reads below add up to exactly 52 bytes (2+2+4*5+2+1+1+2*4+1+1+2+2+1+1+4+4), so
        /// the whole payload is read.
        /// </summary>
        private const int MessageSize = 52;

        public UInt16 GetMessageType()
        {
            return UBX_MSG_TYPE;
        }

        public object ParseMessage(byte[] buffer, int offset, int length)
        {
            // Checked first, so a short payload never reaches the reader and cannot run out of
            // bytes.
            if (length != MessageSize)
            {
                LOGGER.Warn("Bad message size: length=" + length);
                return null;
            }
            if (buffer.Length - offset < length)
            {
                LOGGER.Warn("Bad data size");
                return null;
            }

            // The MemoryStream covers only offset to offset+length, so reads cannot go past the
            // frame.
            using (BinaryReader reader = new BinaryReader(new MemoryStream(buffer, offset, length)))
            {
                CfgEsfgawtData resp = new CfgEsfgawtData();

                resp.Version = reader.ReadByte();
                resp.Id = reader.ReadByte();
                // The raw 16-bit value is cast straight to the flags enum; bits with no named
                // member are kept in the value.
                resp.Flags = (CfgEsfgawtData.Flags1Type) reader.ReadUInt16();
                resp.SenTtagFactor = reader.ReadUInt32();
                resp.SenTtagMax = reader.ReadUInt32();
                resp.WtFactor = reader.ReadUInt32();
                resp.WtQuantError = reader.ReadUInt32();
                resp.WtCountMax = reader.ReadUInt32();
                resp.WtLatency = reader.ReadUInt16();
                resp.WtFrequency = reader.ReadByte();
                resp.GyroFrequency = reader.ReadByte();
                resp.GyroAcc = reader.ReadUInt16();
                resp.GyroLatency = reader.ReadUInt16();
                resp.AccelAcc = reader.ReadUInt16();
                resp.AccelLatency = reader.ReadUInt16();
                resp.AccelFrequency = reader.ReadByte();
                resp.Reserved1 = reader.ReadByte();
                resp.SpeedDeadBand = reader.ReadUInt16();
                resp.TcTableSaveRate = reader.ReadUInt16();
                resp.GyroRmsThdl = reader.ReadByte();
                resp.AccelRmsThdl = reader.ReadByte();
                // The 32-bit second flags word is cast the same way, keeping every bit.
                resp.Flags2 = (CfgEsfgawtData.Flags2Type)reader.ReadUInt32();
                resp.Reserved2 = reader.ReadUInt32();

                return resp;
            }
        }


    }

}
