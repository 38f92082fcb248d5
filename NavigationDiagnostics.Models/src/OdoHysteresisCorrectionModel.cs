/*
 * Odometer input hysteresis correction.
 */
namespace NavigationDiagnostics.Models
{
    public class OdoHysteresisCorrectionModel : WritableFieldInt
    {
        public OdoHysteresisCorrectionModel() :
            base("v1/setup/odometer/hysteresis-corr")
        {
        }
    }
}
