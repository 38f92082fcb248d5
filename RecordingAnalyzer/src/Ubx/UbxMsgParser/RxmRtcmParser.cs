/*
 * Parses one fixed-size 8-byte correction-status message into an RxmRtcmData. The size is checked
 * first, then a BinaryReader over the message slice reads version, flags, subtype, reference
 * station and message type in wire order, and the CRC bit is copied into a bool. A wrong size is
 * logged and yields null rather than an exception.
 */
using RecordingAnalyzer.Ubx.Data;
using System.IO;
using System.Reflection;
using log4net;

namespace RecordingAnalyzer.Ubx.UbxMsgParser
{
    class RxmRtcmParser : IUbxMsgParser
    {
        private const ushort UBX_MSG_TYPE = 0x0232; 

        private const int MessageSize = 8;

        private static readonly ILog LOGGER = LogManager.GetLogger
            (MethodInfo.GetCurrentMethod().DeclaringType);

        public RxmRtcmParser()
        {
        }

        public ushort GetMessageType()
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


            // The reads take 1+1+2+2+2 = 8 bytes, exactly MessageSize, so the slice is consumed in
            // full.
            using (BinaryReader reader = new BinaryReader(
                new MemoryStream(buffer, offset, length)))
            {
                RxmRtcmData msg = new RxmRtcmData();

                msg.Version = reader.ReadByte();
                msg.Flags = (RxmRtcmData.FlagsField)reader.ReadByte();
                msg.SubType = reader.ReadUInt16();
                msg.RefStation = reader.ReadUInt16();
                msg.MsgType = reader.ReadUInt16();
                // This is derived after Flags is read. For Flags 0x01 CrcFailed is true, and all
                // other bits are ignored.
                msg.CrcFailed = (msg.Flags & RxmRtcmData.FlagsField.CrcFailed) != 0;

                return msg;
            }
        }

    }
}
