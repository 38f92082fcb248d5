/*
 * Checks that the payload for key 0x0122 is exactly 20 bytes and returns a NavClockData record
 * holding only its first field. Any other length logs a warning and returns null.
 */
using log4net;
using RecordingAnalyzer.Ubx.Data;
using System;
using System.IO;
using System.Reflection;

namespace RecordingAnalyzer.Ubx.UbxMsgParser
{
    class NavClockParser : IUbxMsgParser
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const UInt16 UBX_MSG_TYPE = 0x0122;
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
                NavClockData resp = new NavClockData();

                // Only the first four bytes are decoded; the other 16 bytes of the payload are not
                // read.
                resp.iTOW = reader.ReadUInt32();

                return resp;
            }
        }


    }

}
