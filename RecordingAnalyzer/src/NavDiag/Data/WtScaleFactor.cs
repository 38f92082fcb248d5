/*
 * Holds the scaleFactor value as a nullable uint. Null means unset.
 */
namespace RecordingAnalyzer.NavDiag.Data
{
    class WtScaleFactor
    {
        public WtScaleFactor()
        {
        }

        public uint? scaleFactor
        {
            get;
            set;
        }
    }
}
