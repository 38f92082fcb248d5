/*
 * Lever arm to the GPS antenna, as x;y;z integers.
 */
namespace NavigationDiagnostics.Models
{
    public class LeverArmAntennaModel : WritableFieldXyz
    {
        public LeverArmAntennaModel() :
            base("v1/setup/gps/lever-arm-antenna")
        {
        }
    }
}
