/*
 * Decodes the fixed 20-byte payload for key 0x0109 into a NavOdoData record: a version byte, three
 * reserved bytes, then four little-endian 32-bit values. Any other length logs a warning and
 * returns null.
 */
using log4net;
using RecordingAnalyzer.Ubx.Data;
using System;
using System.IO;
using System.Reflection;

namespace RecordingAnalyzer.Ubx.UbxMsgParser
{
    class NavOdoParser : IUbxMsgParser
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const UInt16 UBX_MSG_TYPE = 0x0109;
        private const int MessageSize = 20;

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
                NavOdoData resp = new NavOdoData();

                resp.Version = reader.ReadByte();
                // C# evaluates the operands left to right, so the first byte read becomes the high
                // byte; e.g. bytes 01 02 03 give 0x010203.
                resp.Reserved1 = ((uint)reader.ReadByte() << 16) | ((uint)reader.ReadByte() << 8) | reader.ReadByte();
                resp.iTOW = reader.ReadUInt32();
                // From here the reader is at payload offset 8; each of the last three fields takes
                // four bytes, ending at byte 20.
                resp.Distance = reader.ReadUInt32();
                resp.TotalDistance = reader.ReadUInt32();
                resp.DistanceStd = reader.ReadUInt32();

                return resp;
            }
        }


    }

}
