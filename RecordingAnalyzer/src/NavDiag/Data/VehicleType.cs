/*
 * Holds the vehicleType setting as a nullable uint. Null means unset.
 */
namespace RecordingAnalyzer.NavDiag.Data
{
    class VehicleType
    {
        public VehicleType()
        {
        }

        public uint? vehicleType
        {
            get;
            set;
        }
    }
}
