/*
 * Holds only the time-of-week value of a clock message.
 */
namespace RecordingAnalyzer.Ubx.Data
{
    internal class NavClockData
    {
        public uint iTOW { get; set; }
    }
}
