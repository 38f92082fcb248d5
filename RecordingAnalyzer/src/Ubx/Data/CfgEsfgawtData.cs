/*
 * Holds a sensor configuration record of timing factors, frequencies, accuracies, latencies and
 * thresholds, plus two flag words. Flag members name single bits only, so values are tested with
 * bitwise AND.
 */
namespace RecordingAnalyzer.Ubx.Data
{
    internal class CfgEsfgawtData
    {

        public byte Version { get; set; }

        public byte Id { get; set; }

        public Flags1Type Flags { get; set; }

        public uint SenTtagFactor { get; set; }

        public uint SenTtagMax { get; set; }

        public uint WtFactor { get; set; }

        public uint WtQuantError { get; set; }

        public uint WtCountMax { get; set; }

        public ushort WtLatency { get; set; }

        public byte WtFrequency { get; set; }

        public byte GyroFrequency { get; set; }

        public ushort GyroAcc { get; set; }

        public ushort GyroLatency { get; set; }

        public ushort AccelAcc { get; set; }

        public ushort AccelLatency { get; set; }

        public byte AccelFrequency { get; set; }

        public byte Reserved1 { get; set; }

        public ushort SpeedDeadBand { get; set; }

        public ushort TcTableSaveRate { get; set; }

        public byte GyroRmsThdl { get; set; }

        public byte AccelRmsThdl { get; set; }

        public Flags2Type Flags2 { get; set; }

        public uint Reserved2 { get; set; }

        /// <summary>
        /// This 16-bit word names bits 0, 10, 12 and 13. For example, Flags 0x1001 means
        /// CombineTicks and DirPinPol.
        /// </summary>
        public enum Flags1Type : ushort
        {
            CombineTicks = 1 << 0,
            UseWtSpeed = 1 << 10,
            DirPinPol = 1 << 12,
            UseWtPin = 1 << 13
        }

        /// <summary>
        /// Named bits are 12, 13, 16, 17 and 18 of a 32-bit word. Other bits keep their value but
        /// have no name.
        /// </summary>
        public enum Flags2Type : uint
        {
            AutoWtCountMaxOff = 1 << 12,
            CntBothEdges = 1 << 13,
            AutoDirPinPolOff = 1 << 16,
            AutoSoftwareWtOff = 1 << 17,
            autoUseWtSpeedOff = 1 << 18
        }

    }
}
