/*
 * Decodes a variable-length payload for key 0x1010 into an EsfStatusData record: a 16-byte header
 * followed by one 4-byte block per sensor. Lengths outside 16 to 1024 bytes log a warning and
 * return null.
 */
using log4net;
using RecordingAnalyzer.Ubx.Data;
using System;
using System.IO;
using System.Reflection;

namespace RecordingAnalyzer.Ubx.UbxMsgParser
{
    class EsfStatusParser : IUbxMsgParser
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const UInt16 UBX_MSG_TYPE = 0x1010;
        private const int MaxMessageSize = 1024;
        private const int MinMessageSize = 16;


        public UInt16 GetMessageType()
        {
            return UBX_MSG_TYPE;
        }

        public object ParseMessage(byte[] buffer, int offset, int length)
        {
            // 16 is the header size read below (4+1+1+1+5+1+2+1), so at least the header is
            // present.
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

            using (BinaryReader reader = new BinaryReader(new MemoryStream(buffer, offset, length)))
            {
                EsfStatusData resp = new EsfStatusData();

                resp.iTOW = reader.ReadUInt32();
                resp.Version = reader.ReadByte();
                resp.InitStatus1 = reader.ReadByte();
                resp.InitStatus2 = reader.ReadByte();
                // Five bytes are skipped without being stored.
                reader.ReadBytes(5);
                resp.FusionMode = reader.ReadByte();
                // Two more bytes are read and discarded to reach the sensor count.
                reader.ReadInt16();
                resp.NumSens = reader.ReadByte();

                if (length < MinMessageSize + resp.NumSens * 4)
                {
                    LOGGER.Warn("Bad data size: numSens=" + resp.NumSens + " length=" + length);
                    return null;
                }

                // NumSens sets how many blocks follow; e.g. NumSens 3 means 16 + 3*4 = 28 bytes
                // are read in all.
                resp.RepeatedBlocks = new EsfStatusData.RepeatedBlock[resp.NumSens];
                for (int i = 0; i < resp.NumSens; i++)
                {

                    EsfStatusData.RepeatedBlock block = resp.RepeatedBlocks[i] = new EsfStatusData.RepeatedBlock();
                    block.SensStatus1 = reader.ReadByte();
                    block.SensStatus2 = reader.ReadByte();
                    block.Freq = reader.ReadByte();
                    block.Faults = reader.ReadByte();
                }
                
                return resp;
            }
        }


    }

}
