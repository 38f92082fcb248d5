/*
 * Lever arm from the vehicle reference point to the accelerometer, as x;y;z integers.
 */
namespace NavigationDiagnostics.Models
{
    public class LeverArmAccelModel : WritableFieldXyz
    {
        public LeverArmAccelModel() :
            base("v1/setup/gps/lever-arm-accel")
        {
        }
    }
}
