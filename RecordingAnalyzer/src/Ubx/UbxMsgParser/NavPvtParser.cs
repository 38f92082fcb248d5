/*
 * Parses the fixed 92-byte position, velocity and time message into a NavPvtData. After the size
 * checks, a single BinaryReader walks the slice from start to end. An object initializer reads the
 * first 48 bytes, later statements read the rest, and two booleans are then derived from the flag
 * byte. Any other length is logged and gives null.
 */
using RecordingAnalyzer.Ubx.Data;
using System.IO;
using System.Reflection;
using log4net;

namespace RecordingAnalyzer.Ubx.UbxMsgParser
{
    class NavPvtParser : IUbxMsgParser{

        private const ushort UBX_MSG_TYPE = 0x0107; 

        private const int MessageSize = 92;

        private static readonly ILog LOGGER = LogManager.GetLogger 
            (MethodInfo.GetCurrentMethod().DeclaringType);

        public NavPvtParser()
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


            using (BinaryReader reader = new BinaryReader(
                new MemoryStream(buffer, offset, length)))
            {
                // Object initializer assignments run in the order written, so each read lines up
                // with the byte layout. Reordering them would shift every later value.
                NavPvtData msg = new NavPvtData
                {
                    iTOW = reader.ReadUInt32(),
                    Year = reader.ReadUInt16(),
                    Month = reader.ReadByte(),
                    Day = reader.ReadByte(),
                    Hour = reader.ReadByte(),
                    Minute = reader.ReadByte(),
                    Second = reader.ReadByte(),
                    Valid = (NavPvtData.ValidFields)reader.ReadByte(),
                    TAcc = reader.ReadUInt32(),
                    Nano = reader.ReadInt32(),
                    FixType = (NavPvtData.FixTypes)reader.ReadByte(),
                    Flags = (NavPvtData.Flags1Field)reader.ReadByte(),
                    Flags2 = (NavPvtData.Flags2Field)reader.ReadByte(),
                    NumSV = reader.ReadByte(),
                    Longitude = reader.ReadInt32(),
                    Latitude = reader.ReadInt32(),
                    Height = reader.ReadInt32(),
                    HeightMSL = reader.ReadInt32(),
                    HorizontalAccuracy = reader.ReadUInt32(),
                    VericalAccuracy = reader.ReadUInt32()
                };
                // Three 4-byte values at bytes 48 to 59 are read and dropped, only to advance the
                // reader to GroundSpeed at byte 60.
                reader.ReadInt32();
                reader.ReadInt32();
                reader.ReadInt32();
                msg.GroundSpeed = reader.ReadInt32();
                msg.HeadMot = reader.ReadInt32();
                msg.SAcc = reader.ReadUInt32();
                msg.HeadAcc = reader.ReadUInt32();
                msg.PDOP = reader.ReadUInt16();
                // A 4-byte and a 2-byte reserved field are joined into one 48-bit value. For
                // example, low 0x00000001 and high 0x0002 give 0x000200000001.
                msg.Reserved1 = reader.ReadUInt32();
                msg.Reserved1 |= (ulong)reader.ReadUInt16() << 32;
                msg.HeadVeh = reader.ReadInt32();
                msg.MagDec = reader.ReadInt16();
                // This is the last read, ending at byte 92, exactly MessageSize.
                msg.MagAcc = reader.ReadUInt16();

                // Set from Flags after it is read. Flags 0x03 makes both booleans true, while 0x20
                // makes both false.
                msg.GnssFixOk = (msg.Flags & NavPvtData.Flags1Field.GnssFixOk) != 0;
                msg.IsDifferentialSolution = (msg.Flags & NavPvtData.Flags1Field.DifferentialSolution) != 0;


                return msg;
            }
        }
    }
}
