/*
 * Lever arm from the IMU to the vehicle's centre of rotation, as x;y;z integers.
 */
namespace NavigationDiagnostics.Models
{
    public class LeverArmImuToCrpModel : WritableFieldXyz
    {
        public LeverArmImuToCrpModel() :
            base("v1/setup/gps/lever-arm-imu-to-crp")
        {
        }
    }
}
