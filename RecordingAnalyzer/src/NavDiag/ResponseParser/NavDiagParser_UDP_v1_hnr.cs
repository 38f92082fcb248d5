/*
 * Decodes a UDP packet, delivered as a hex string, into a UdpHnrData object by reading fixed-size
 * fields in a fixed order. ConvertHex2Bytes turns the text into bytes through a lookup table that
 * is built on first use and then kept for the instance. ParseResponse then reads the bytes with a
 * BinaryReader, applies scale factors and splits the vehicle state flags. Initialize and Close
 * keep no state, because nothing is accumulated across packets.
 */
using System;
using System.IO;
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    class NavDiagParser_UDP_v1_hnr : IResponseParser
    {
        /// <summary>
        /// Bit masks applied to the single vehicle-state byte; each flag is set when its bit is 1.
        /// </summary>
        private const byte VEH_STATE_GEAR_DIR = 1;
        private const byte VEH_STATE_IGNITION = 2;
        private const byte VEH_STATE_MOBILITY = 4;

        public NavDiagParser_UDP_v1_hnr()
        {

        }

        public void Initialize(Properties metadata)
        {

        }

        public void Close()
        {

        }

        public string GetProtocol()
        {
            return "udp";
        }

        public string GetURI()
        {
            return "/v1/hnr";
        }

        public object ParseResponse(string httpResponse)
        {
            // BinaryReader reads multi-byte values little-endian. The whole layout uses 60 bytes,
            // and a shorter packet makes a read throw EndOfStreamException.
            using (BinaryReader reader = new BinaryReader(new MemoryStream(ConvertHex2Bytes(httpResponse))))
            {
                UdpHnrData dest = new UdpHnrData();

                // The first ten bytes are read only to advance the stream past them.
                reader.ReadByte();   // unused_1
                reader.ReadByte();   // unused_2
                reader.ReadByte();   // unused_3
                reader.ReadByte();   // pkt_protocol_version
                reader.ReadByte();   // unused_4
                reader.ReadByte();   // unused_5
                reader.ReadByte();   // unused_6
                reader.ReadByte();   // unused_7
                reader.ReadByte();   // unused_8
                reader.ReadByte();   // unused_9
                // Assembled big-endian from two single-byte reads, unlike the reads that follow;
                // the left operand is read first, so bytes 0x01 then 0x02 give 258.
                dest.PktSequenceNumber = (ushort)((reader.ReadByte() << 8) | reader.ReadByte());

                dest.iTOW = reader.ReadUInt32();

                dest.Hour = reader.ReadByte();
                dest.Minute = reader.ReadByte();
                dest.Second = reader.ReadByte();
                dest.Nano = reader.ReadInt32();

                // Raw integers are scaled by a power of ten; e.g. 123456789 becomes 12.3456789.
                dest.Longitude = reader.ReadInt32() * 1.0e-7;
                dest.Latitude = reader.ReadInt32() * 1.0e-7;
                // Scaled by 1e-3, e.g. a raw 97460 becomes 97.46.
                dest.Height = reader.ReadInt32() * 1.0e-3;
                dest.HeightMSL = reader.ReadInt32() * 1.0e-3;
                dest.GroundSpeed = reader.ReadInt32();
                // The two heading fields use 1e-5, e.g. a raw 10551220 becomes 105.5122.
                dest.HeadingMotion = reader.ReadInt32() * 1.0e-5;
                dest.HeadingVehicle = reader.ReadInt32() * 1.0e-5;

                dest.Distance = reader.ReadUInt32();

                // Example: a vehicle-state byte of 0x05 sets IsReverse and IsMobile and leaves
                // IsIgnitionON false.
                byte vehState = reader.ReadByte();
                dest.IsReverse = ((vehState & VEH_STATE_GEAR_DIR) != 0);
                dest.IsIgnitionON = ((vehState & VEH_STATE_IGNITION) != 0);
                dest.IsMobile = ((vehState & VEH_STATE_MOBILITY) != 0);

                dest.FixType = reader.ReadByte();
                dest.NumberSV = reader.ReadByte();
                dest.NavState = reader.ReadUInt16();

                return dest;
            }
        }

        private byte[] ConvertHex2Bytes(string hexString)
        {
            // Built on the first call and reused afterwards. The 128 entries cover ASCII, indexed
            // by character code.
            if(_mapChar2Int == null)
            {
                _mapChar2Int = new sbyte[128];
                for(int i = 0; i < _mapChar2Int.Length; i++)
                {
                    if(i >= '0' && i <= '9')
                    {
                        _mapChar2Int[i] = (sbyte)(i - '0');
                    }
                    else if(i >= 'A' && i <= 'F')
                    {
                        _mapChar2Int[i] = (sbyte)(i - 'A' + 10);
                    }
                    else if (i >= 'a' && i <= 'f')
                    {
                        _mapChar2Int[i] = (sbyte)(i - 'a' + 10);
                    }
                    else
                    {
                        // -1 marks a character that is not a hex digit, and the check below
                        // rejects it.
                        _mapChar2Int[i] = -1;
                    }
                }
            }

            using (MemoryStream wr = new MemoryStream())
            {
                char[] chars = hexString.ToCharArray();
                // Reads two characters per byte, the high nibble first.
                for (int i = 0; i < chars.Length; i += 2)
                {
                    int high = chars[i];
                    int low = chars[i + 1];

                    int highNibble = _mapChar2Int[high];
                    int lowNibble = _mapChar2Int[low];

                    // A non-hex character aborts the conversion, so no partial packet is decoded.
                    if (highNibble < 0 || lowNibble < 0)
                    {
                        throw new Exception("Invalid chars: '" + high + "' or '" + low + "'");
                    }

                    wr.WriteByte((byte)((highNibble << 4) | lowNibble));
                }

                return wr.ToArray();
            }
        }

        /// <summary>
        /// Null until the first call to ConvertHex2Bytes.
        /// </summary>
        private sbyte[] _mapChar2Int;
    }
}
