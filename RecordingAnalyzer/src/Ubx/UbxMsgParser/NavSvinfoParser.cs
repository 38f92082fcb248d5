/*
 * Parses a per-channel satellite information message into a NavSvinfoData, following the same
 * pattern as the satellite list parser. An 8-byte header gives time, channel count and global
 * flags, and then one 12-byte block is read per channel. A size outside 8..3068, or a buffer
 * shorter than the length, is logged and gives null.
 */
using RecordingAnalyzer.Ubx.Data;
using System.IO;
using System.Reflection;
using log4net;

namespace RecordingAnalyzer.Ubx.UbxMsgParser
{
    class NavSvinfoParser : IUbxMsgParser{

        private const ushort UBX_MSG_TYPE = 0x0130; 
        private const int MaxMessageSize = 3068;
        private const int MinMessageSize = 8;


        private static readonly ILog LOGGER = LogManager.GetLogger
            (MethodInfo.GetCurrentMethod().DeclaringType);

        public NavSvinfoParser()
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
                NavSvinfoData data = new NavSvinfoData();

                data.iTOW = reader.ReadUInt32();
                // NumCh is read as a single byte although the property is a uint, so at most 255
                // blocks are read.
                data.NumCh = reader.ReadByte();
                data.GlobalFlags = reader.ReadByte();
                // The two reserved bytes are kept, widened into a uint.
                data.Reserved1 = reader.ReadUInt16();
                
                if (length < MinMessageSize + data.NumCh * 12)
                {
                    LOGGER.Warn("Bad data size: numCh=" + data.NumCh + " length=" + length);
                    return null;
                }

                data.RepeatedBlocks = new NavSvinfoData.RepeatedBlock[data.NumCh];

                for (int i = 0; i < data.NumCh; i++)
                {
                    NavSvinfoData.RepeatedBlock block = new NavSvinfoData.RepeatedBlock();
                    data.RepeatedBlocks[i] = block;

                    // Each block is 1+1+1+1+1+1+2+4 = 12 bytes. Here the residual is 4 bytes,
                    // unlike the 2-byte prRes read in NavSatParser.
                    block.chn = reader.ReadByte();
                    block.svid = reader.ReadByte();
                    // Flags and quality are cast without range checks. A quality byte above 7
                    // keeps its number but has no named member.
                    block.flags = (NavSvinfoData.FlagValues) reader.ReadByte();
                    block.quality = (NavSvinfoData.QualityIndValues)reader.ReadByte();
                    block.cno = reader.ReadByte();
                    block.elev = reader.ReadSByte();
                    block.azim = reader.ReadInt16();
                    block.prRes = reader.ReadInt32();
                }

                return data;
            }
        }
    }
}
