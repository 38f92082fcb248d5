/*
 * Parses a configuration message of 2 to 8 bytes into a CfgMsg. The first two bytes give a message
 * class and ID, and a longer message reads its remaining bytes as a config array whose length goes into
 * msgIdCfgSz. A size outside that range is logged and gives null.
 */
using RecordingAnalyzer.Ubx.Data;
using System.IO;
using System.Reflection;
using log4net;

namespace RecordingAnalyzer.Ubx.UbxMsgParser
{
    class CfgMsgParser : IUbxMsgParser{

        private const ushort UBX_MSG_TYPE = 0x0601; 
        private const int MessageSizeMin = 0x02;
        private const int MessageSizeMax = 0x08;

        private static readonly ILog LOGGER = LogManager.GetLogger 
            (MethodInfo.GetCurrentMethod().DeclaringType);

        public CfgMsgParser()
        {
        }

        public ushort GetMessageType()
        {
            return UBX_MSG_TYPE;
        }

        public object ParseMessage(byte[] buffer, int offset, int length)
        {
            if (length < MessageSizeMin || length > MessageSizeMax)
            {
                LOGGER.Warn("Bad message size: length=" + length);
                return null;
            }

            using (BinaryReader reader = new BinaryReader(
                new MemoryStream(buffer, offset, length)))
            {
                CfgMsg msg = new CfgMsg();

                msg.msgClass = reader.ReadByte();
                msg.msgId = reader.ReadByte();
                // A 2-byte message leaves config null and msgIdCfgSz at 0. An 8-byte message reads
                // six more bytes, giving msgIdCfgSz 6.
                if (length > MessageSizeMin)
                {
                    msg.config = new byte[length - MessageSizeMin];
                    for (int i = 0x00; i < msg.config.Length; i++)
                    {
                        msg.config[i] = reader.ReadByte();
                    }
                }
                msg.msgIdCfgSz = msg.config != null ? msg.config.Length : 0;

                return msg;
            }
        }
    }
}
