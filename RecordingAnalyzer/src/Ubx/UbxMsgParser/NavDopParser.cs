/*
 * Decodes the fixed 18-byte payload for key 0x0104 into a NavDopData record: one 32-bit value
 * followed by seven 16-bit values, read little-endian in order. Any other length logs a warning
 * and returns null.
 */
using log4net;
using System;
using System.IO;
using System.Reflection;
using RecordingAnalyzer.Ubx.Data;

namespace RecordingAnalyzer.Ubx.UbxMsgParser
{
    class NavDopParser : IUbxMsgParser
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const UInt16 UBX_MSG_TYPE = 0x0104;
        /// <summary>
        /// 18 = 4 bytes for iTOW plus 7 * 2 bytes for the values read below.
        /// </summary>
        private const int MessageSize = 18;

        public UInt16 GetMessageType()
        {
            return UBX_MSG_TYPE;
        }

        public object ParseMessage(byte[] buffer, int offset, int length)
        {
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

            using (BinaryReader reader = new BinaryReader(new MemoryStream(buffer, offset, length)))
            {
                NavDopData resp = new NavDopData();
                // All seven values after iTOW are stored as the raw unsigned 16-bit integers; no
                // scaling is applied.
                resp.iTOW = reader.ReadUInt32();
                resp.GeoDOP = reader.ReadUInt16();
                resp.PositionDOP = reader.ReadUInt16();
                resp.TimeDOP = reader.ReadUInt16();
                resp.VerticalDOP = reader.ReadUInt16();
                resp.HorizontalDOP = reader.ReadUInt16();
                resp.NorthingDOP = reader.ReadUInt16();
                resp.EastingDOP = reader.ReadUInt16();
                return resp;
            }
        }


    }

}
