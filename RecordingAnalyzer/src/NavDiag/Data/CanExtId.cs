/*
 * Holds the useExtId setting as a nullable uint. Null means unset.
 */
namespace RecordingAnalyzer.NavDiag.Data
{
    class CanExtId
    {
        public CanExtId()
        {
        }

        public uint? useExtId
        {
            get;
            set;
        }
    }
}
