/*
 * Wheel-tick scale factor of the GPS receiver.
 */
namespace NavigationDiagnostics.Models
{
    public class WheelTickScaleFactorModel : WritableFieldInt
    {
        public WheelTickScaleFactorModel() :
            base("v1/setup/gps/wtfactor")
        {
        }
    }
}
