/*
 * Holds an accelerometer lever arm as nullable X, Y and Z integers. Any axis may be null when
 * unset.
 */
namespace RecordingAnalyzer.NavDiag.Data
{
    class LeverArmsAccel
    {
        public LeverArmsAccel()
        {
        }

        public int? X
        {
            get;
            set;
        }

        public int? Y
        {
            get;
            set;
        }

        public int? Z
        {
            get;
            set;
        }
    }
}
