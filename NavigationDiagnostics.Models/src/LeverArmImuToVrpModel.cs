/*
 * Lever arm from the IMU to the vehicle reference point, as x;y;z integers.
 */
namespace NavigationDiagnostics.Models
{
    public class LeverArmImuToVrpModel : WritableFieldXyz
    {
        public LeverArmImuToVrpModel() :
            base("v1/setup/gps/lever-arm-imu-to-vrp")
        {
        }
    }
}
