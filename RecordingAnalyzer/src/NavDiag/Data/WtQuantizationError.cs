/*
 * Holds the quantErr value as a nullable uint. Null means unset.
 */
namespace RecordingAnalyzer.NavDiag.Data
{
    class WtQuantizationError
    {
        public WtQuantizationError()
        {
        }

        public uint? quantErr
        {
            get;
            set;
        }
    }
}
