/*
 * Holds the deadReckoningType setting as a nullable uint. Null means unset.
 */
namespace RecordingAnalyzer.NavDiag.Data
{
    class DeadReckoningType
    {
        public DeadReckoningType()
        {
        }

        public uint? deadReckoningType
        {
            get;
            set;
        }
    }
}
