/*
 * Decodes the payload for key 0x0A09 into a MonHwData record, choosing one of two layouts by
 * length: 68 bytes or 60 bytes. Both share the first 28 bytes and differ only in how many bytes
 * are skipped before the final JamInd byte; any other length logs a warning and returns null.
 */
using log4net;
using System;
using System.IO;
using System.Reflection;
using RecordingAnalyzer.Ubx.Data;

namespace RecordingAnalyzer.Ubx.UbxMsgParser
{
    class MonHwParser : IUbxMsgParser
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const UInt16 UBX_MSG_TYPE = 0x0A09;
        private const int MESSAGE_SIZE_UBLOX6 = 68;
        private const int MESSAGE_SIZE_UBLOX8 = 60;


        public UInt16 GetMessageType()
        {
            return UBX_MSG_TYPE;
        }

        public object ParseMessage(byte[] buffer, int offset, int length)
        {
            // This check comes first, before the length decides which layout to use.
            if (buffer.Length - offset < length)
            {
                LOGGER.Warn("Bad data size");
                return null;
            }
            if (length == MESSAGE_SIZE_UBLOX6)
            {
                return ParseUblox6(buffer, offset, length);
            }
            if (length == MESSAGE_SIZE_UBLOX8)
            {
                return ParseUblox8(buffer, offset, length);
            }


            // Reached for any length other than 68 or 60.
            LOGGER.Warn("Bad message size: length=" + length);
            return null;

        }

        /// <summary>
        /// JamInd is read at payload offset 45: 16 skipped bytes, 12 bytes of fields, then 17 more
        /// skipped bytes.
        /// </summary>
        private object ParseUblox8(byte[] buffer, int offset, int length)
        {
            using (BinaryReader reader = new BinaryReader(new MemoryStream(buffer, offset, length)))
            {
                MonHwData resp = new MonHwData();

                reader.ReadUInt32();
                reader.ReadUInt32();
                reader.ReadUInt32();
                reader.ReadUInt32();

                resp.NoisePerMS = reader.ReadUInt16();
                resp.AgcCnt = reader.ReadUInt16();
                resp.AntStatus = reader.ReadByte();
                resp.AntPower = reader.ReadByte();
                resp.Flags = reader.ReadByte();
                // JammingState is bits 2 and 3 of the byte at offset 22; e.g. 0x0C gives (0x0C >>
                // 2) & 3 = 3 and 0x04 gives 1.
                resp.JammingState = (byte)((resp.Flags >> 2) & 3);
                // Flags keeps the byte at offset 22; the byte at offset 23 is skipped.
                reader.ReadByte();
                reader.ReadUInt32();
                reader.ReadBytes(17);
                resp.JamInd = reader.ReadByte();

                return resp;
            }
        }

        /// <summary>
        /// Same as the 60-byte layout except that 25 bytes are skipped, so JamInd is read at
        /// payload offset 53.
        /// </summary>
        private object ParseUblox6(byte[] buffer, int offset, int length)
        {
            using (BinaryReader reader = new BinaryReader(new MemoryStream(buffer, offset, length)))
            {
                MonHwData resp = new MonHwData();

                reader.ReadUInt32();
                reader.ReadUInt32();
                reader.ReadUInt32();
                reader.ReadUInt32();

                resp.NoisePerMS = reader.ReadUInt16();
                resp.AgcCnt = reader.ReadUInt16();
                resp.AntStatus = reader.ReadByte();
                resp.AntPower = reader.ReadByte();
                resp.Flags = reader.ReadByte();
                resp.JammingState = (byte)((resp.Flags >> 2) & 3);
                reader.ReadByte();
                reader.ReadUInt32();
                reader.ReadBytes(25);
                resp.JamInd = reader.ReadByte();

                return resp;
            }
        }

    }

}
