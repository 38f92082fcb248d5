/*
 * Holds a time of week and seven dilution-of-precision values, each kept as a raw unsigned 16-bit
 * number without scaling.
 */
namespace RecordingAnalyzer.Ubx.Data
{
    internal class NavDopData
    {
        public uint iTOW { get; set; }

        public ushort GeoDOP { get; set; }

        public ushort PositionDOP { get; set; }

        public ushort TimeDOP { get; set; }

        public ushort VerticalDOP { get; set; }

        public ushort HorizontalDOP { get; set; }

        public ushort NorthingDOP { get; set; }

        public ushort EastingDOP { get; set; }
    }
}
