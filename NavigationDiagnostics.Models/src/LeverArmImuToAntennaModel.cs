/*
 * Lever arm from the IMU to the GPS antenna, as x;y;z integers.
 */
namespace NavigationDiagnostics.Models
{
    public class LeverArmImuToAntennaModel : WritableFieldXyz
    {
        public LeverArmImuToAntennaModel() :
            base("v1/setup/gps/lever-arm-imu-to-antenna")
        {
        }
    }
}
