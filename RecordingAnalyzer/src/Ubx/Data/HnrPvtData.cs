/*
 * Holds a high-rate position, velocity and time record. It carries date and time fields, fix type,
 * status bits, position, speeds, headings and their accuracy values, all kept as raw integers. The
 * three enums give meaning to the fix byte and to the single-bit flags in Flags and Valid.
 */
namespace RecordingAnalyzer.Ubx.Data
{
    internal class HnrPvtData
    {

        public uint iTOW { get; set; }

        public ushort Year { get; set; }

        public byte Month { get; set; }

        public byte Day { get; set; }

        public byte Hour { get; set; }

        public byte Minute { get; set; }

        public byte Second { get; set; }

        public int Nano { get; set; }

        public ValidFields Valid { get; set; }

        public FixTypes GpsFix { get; set; }

        public FixStatusFields Flags { get; set; }

        public ushort Reserved1 { get; set; }

        public int Lon { get; set; }

        public int Lat { get; set; }

        public int Height { get; set; }

        public int HeightMSL { get; set; }

        public int GroundSpeed { get; set; }

        public int Speed { get; set; }

        public int HeadMot { get; set; }

        public int HeadVeh { get; set; }

        public uint HAcc { get; set; }

        public uint VAcc { get; set; }

        public uint SAcc { get; set; }

        public uint HeadAcc { get; set; }

        public uint Reserved2 { get; set; }

        public enum FixTypes : byte
        {
            NoFix = 0x00,
            DeadReckoningOnly = 0x01,
            Fix2D = 0x02,
            Fix3D = 0x03,
            GnssAndDeadReckoning = 0x04,
            TimeOnly = 0x05
        }

        /// <summary>
        /// Bits 0-3 and 5 are single flags, and bit 4 has no name. The two-bit carrier value is
        /// read as (Flags &amp; CarrierSolultionMask) &gt;&gt; 6, so Flags 0x80 gives 2.
        /// </summary>
        public enum FixStatusFields : byte
        {
            GnssFixOk = 1 << 0,
            DifferentialSolution = 1 << 1,
            ValidWeekNumber = 1 << 2,
            ValidTOW = 1 << 3,
            HeadingValid = 1 << 5,
            CarrierSolultionMask = 0x03 << 6
        }

        /// <summary>
        /// Bits 3-7 have no named member.
        /// </summary>
        public enum ValidFields : byte
        {
            ValidDate = 1 << 0,
            ValidTime = 1 << 1,
            FullyResolved = 1 << 2
        }
    }
}
