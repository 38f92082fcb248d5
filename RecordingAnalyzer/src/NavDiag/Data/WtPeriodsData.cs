/*
 * Holds period values in an array that starts empty, along with a length that is set separately
 * and not computed from the array.
 */
namespace RecordingAnalyzer.NavDiag.Data
{
    class WtPeriodsData
    {
        public ushort[] WtPeriodsArray { get; set; } = new ushort[] {};

        public WtPeriodsData()
        {
        }

        public int WtPeriodsLength { get; set; }
    }
}
