/*
 * Holds the CAN providerId as a nullable uint. Null means unset.
 */
namespace RecordingAnalyzer.NavDiag.Data
{
    class CanProvId
    {
        public CanProvId()
        {
        }

        public uint? providerId
        {
            get;
            set;
        }
    }
}
