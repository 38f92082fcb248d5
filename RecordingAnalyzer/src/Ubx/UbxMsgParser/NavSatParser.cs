/*
 * Parses a variable-length satellite list message into a NavSatData. An 8-byte header gives time,
 * version and satellite count, and that count drives a loop reading one 12-byte block per
 * satellite. A length outside 8..3068, or a buffer shorter than the length, is logged and returns
 * null.
 */
using RecordingAnalyzer.Ubx.Data;
using System.IO;
using System.Reflection;
using log4net;

namespace RecordingAnalyzer.Ubx.UbxMsgParser
{
    class NavSatParser : IUbxMsgParser{

        private const ushort UBX_MSG_TYPE = 0x0135; 
        /// <summary>
        /// 3068 equals the 8-byte header plus 255 blocks of 12 bytes, the most a one-byte count can
        /// announce.
        /// </summary>
        private const int MaxMessageSize = 3068;
        private const int MinMessageSize = 8;

        private static readonly ILog LOGGER = LogManager.GetLogger
            (MethodInfo.GetCurrentMethod().DeclaringType);

        public NavSatParser()
        {
        }

        public ushort GetMessageType()
        {
            return UBX_MSG_TYPE;
        }

        public object ParseMessage(byte[] buffer, int offset, int length)
        {
            if (length < MinMessageSize || length > MaxMessageSize)
            {
                LOGGER.Warn("Bad message size: length=" + length);
                return null;
            }

            if (buffer.Length - offset < length)
            {
                LOGGER.Warn("Bad data size");
                return null;
            }


            using (BinaryReader reader = new BinaryReader(
                new MemoryStream(buffer, offset, length)))
            {
                NavSatData data = new NavSatData();

                data.iTOW = reader.ReadUInt32();
                data.Version = reader.ReadByte();
                data.NumSvs = reader.ReadByte();
                data.Reserved1 = reader.ReadUInt16();
                
                if (length < MinMessageSize + data.NumSvs * 12)
                {
                    LOGGER.Warn("Bad data size: numSvs=" + data.NumSvs + " length=" + length);
                    return null;
                }

                // The array is sized from the count just read. A count of zero leaves an empty
                // array and skips the loop.
                data.RepeatedBlocks = new NavSatData.RepeatedBlock[data.NumSvs];

                for (int i = 0; i < data.NumSvs; i++)
                {
                    NavSatData.RepeatedBlock block = new NavSatData.RepeatedBlock();
                    // The block is stored before its fields are filled. It is a reference type, so
                    // the later assignments show through the array.
                    data.RepeatedBlocks[i] = block;

                    block.gnssId = reader.ReadByte();
                    block.svid = reader.ReadByte();
                    block.cno = reader.ReadByte();
                    block.elev = reader.ReadSByte();
                    block.azim = reader.ReadInt16();
                    block.prRes = reader.ReadInt16();
                    // The 4-byte flags word is cast straight to FlagValues, keeping bits that have
                    // no named member.
                    block.flags = (NavSatData.FlagValues)reader.ReadUInt32();
                }

                return data;
            }
        }
    }
}
