/*
 * Holds a position, velocity and time record filled by NavPvtParser from a 92-byte message, with
 * properties in the order they are read. Raw integers are kept unscaled. GnssFixOk and
 * IsDifferentialSolution are copies of bits 0 and 1 of Flags, set by the parser.
 */
namespace RecordingAnalyzer.Ubx.Data
{
    class NavPvtData
    {
        public uint iTOW { get; set; }

        public ushort Year { get; set; }

        public byte Month { get; set; }

        public byte Day { get; set; }

        public byte Hour { get; set; }

        public byte Minute { get; set; }

        public byte Second { get; set; }

        public ValidFields Valid { get; set; }

        public uint TAcc { get; set; }

        public int Nano { get; set; }

        public FixTypes FixType { get; set; }

        public Flags1Field Flags { get; set; }

        public Flags2Field Flags2 { get; set; }

        public byte NumSV { get; set; }

        public int Longitude { get; set; }

        public int Latitude { get; set; }

        public int Height { get; set; }

        public int HeightMSL { get; set; }

        public uint HorizontalAccuracy { get; set; }

        public uint VericalAccuracy { get; set; }

        public int GroundSpeed { get; set; }

        public int HeadMot { get; set; }

        public uint SAcc { get; set; }

        public uint HeadAcc { get; set; }

        public ushort PDOP { get; set; }

        /// <summary>
        /// Assembled by the parser from a 4-byte and a 2-byte field, so only the low 48 bits are
        /// ever set.
        /// </summary>
        public ulong Reserved1 { get; set; }

        public int HeadVeh { get; set; }

        public short MagDec { get; set; }

        public ushort MagAcc { get; set; }

        public bool GnssFixOk { get; set; }

        public bool IsDifferentialSolution { get; set; }


        public enum FixTypes : byte
        {
            NoFix = 0x00,
            DeadReckoningOnly = 0x01,
            Fix2D = 0x02,
            Fix3D = 0x03,
            GnssAndDeadReckoning = 0x04,
            TimeOnly = 0x05
        }

        public enum Flags1Field : byte
        {
            GnssFixOk = 1 << 0,
            DifferentialSolution = 1 << 1,
            HeadingValid = 1 << 5,
            /// <summary>
            /// A two-bit field at bits 6-7, read as (Flags &amp; CarrierSolultionMask) &gt;&gt; 6.
            /// For example, Flags 0x40 gives 1.
            /// </summary>
            CarrierSolultionMask = 0x03 << 6
        }

        public enum Flags2Field : byte
        {
            ConfirmedAvai = 1 << 5,
            ConfirmedDate = 1 << 6,
            ConfirmedTime = 1 << 7
        }

        /// <summary>
        /// Declared as uint, but the parser fills it from one byte, so only bits 0-7 can be set.
        /// </summary>
        public enum ValidFields : uint
        {
            ValidDate = 1 << 0,
            ValidTime = 1 << 1,
            FullyResolved = 1 << 2,
            ValidMag = 1 << 3
        }
    }
}
