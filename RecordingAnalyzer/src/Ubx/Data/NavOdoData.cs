/*
 * Holds an odometer record: version, reserved word, time of week, Distance, TotalDistance and
 * DistanceStd, as raw unsigned numbers.
 */
namespace RecordingAnalyzer.Ubx.Data
{
    internal class NavOdoData
    {
        public byte Version { get; set; }

        public uint Reserved1 { get; set; }

        public uint iTOW { get; set; }

        public uint Distance { get; set; }

        public uint TotalDistance { get; set; }

        public uint DistanceStd { get; set; }
    }
}
