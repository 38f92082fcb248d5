/*
 * Odometer input hysteresis.
 */
namespace NavigationDiagnostics.Models
{
    public class OdoHysteresisModel : WritableFieldInt
    {
        public OdoHysteresisModel() :
            base("v1/setup/odometer/hysteresis")
        {
        }
    }
}
