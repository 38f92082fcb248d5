/*
 * Holds the speedDistSource setting as a nullable uint. Null means unset.
 */
namespace RecordingAnalyzer.NavDiag.Data
{
    class SpeedDistSource
    {
        public SpeedDistSource()
        {
        }

        public uint? speedDistSource
        {
            get;
            set;
        }
    }
}
