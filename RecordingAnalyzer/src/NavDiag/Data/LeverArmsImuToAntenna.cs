/*
 * Holds a lever arm from the IMU to the antenna as nullable X, Y and Z integers. Any axis may be
 * null.
 */
namespace RecordingAnalyzer.NavDiag.Data
{
    class LeverArmsImuToAntenna
    {
        public LeverArmsImuToAntenna()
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
