/*
 * Holds software and hardware version strings plus any extension strings.
 */
namespace RecordingAnalyzer.Ubx.Data
{
    internal class MonVerData
    {
        public string SwVersion { get; set; }

        public string HwVersion { get; set; }

        public string[] Extensions { get; set; }
    }
}
