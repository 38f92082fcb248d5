/*
 * Holds IMU misalignment as nullable X, Y and Z integers. Each axis is signed and may be null when
 * unset.
 */
namespace RecordingAnalyzer.NavDiag.Data
{
    class ImuMisalignment
    {
        public ImuMisalignment()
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
