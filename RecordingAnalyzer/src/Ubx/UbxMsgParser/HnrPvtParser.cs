/*
 * Decodes the fixed 72-byte payload for key 0x2800 into an HnrPvtData record, reading date, time,
 * fix state, position, speed, heading and accuracy fields in order with a little-endian
 * BinaryReader. Any other length logs a warning and returns null.
 */
using log4net;
using System;
using System.IO;
using System.Reflection;
using RecordingAnalyzer.Ubx.Data;

namespace RecordingAnalyzer.Ubx.UbxMsgParser
{
    class HnrPvtParser : IUbxMsgParser
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const UInt16 UBX_MSG_TYPE = 0x2800;
        /// <summary>
        /// The reads below add up to 72 bytes: 12 of date and time, 4 for Nano, 4 for fix type,
        /// flags and reserved, then ten 32-bit values.
        /// </summary>
        private const int MessageSize = 72;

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
                HnrPvtData resp = new HnrPvtData();
                resp.iTOW = reader.ReadUInt32();
                resp.Year = reader.ReadUInt16();
                resp.Month = reader.ReadByte();
                resp.Day = reader.ReadByte();
                resp.Hour = reader.ReadByte();
                resp.Minute = reader.ReadByte();
                resp.Second = reader.ReadByte();
                // Raw bytes are cast straight to the enum types, so bits or values with no named
                // member are kept.
                resp.Valid = (HnrPvtData.ValidFields)reader.ReadByte();
                resp.Nano = reader.ReadInt32();
                resp.GpsFix = (HnrPvtData.FixTypes)reader.ReadByte();
                resp.Flags = (HnrPvtData.FixStatusFields)reader.ReadByte();
                resp.Reserved1 = reader.ReadUInt16();
                // Position, height, speed and heading are kept as the raw integers from the
                // payload; no scaling is applied.
                resp.Lon = reader.ReadInt32();
                resp.Lat = reader.ReadInt32();
                resp.Height = reader.ReadInt32();
                resp.HeightMSL = reader.ReadInt32();
                resp.GroundSpeed = reader.ReadInt32();
                resp.Speed = reader.ReadInt32();
                resp.HeadMot = reader.ReadInt32();
                resp.HeadVeh = reader.ReadInt32();
                resp.HAcc = reader.ReadUInt32();
                resp.VAcc = reader.ReadUInt32();
                resp.SAcc = reader.ReadUInt32();
                resp.HeadAcc = reader.ReadUInt32();
                resp.Reserved2 = reader.ReadUInt32();
                return resp;
            }
        }


    }

}
