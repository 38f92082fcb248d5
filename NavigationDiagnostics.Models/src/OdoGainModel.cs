/*
 * Odometer input gain.
 */
namespace NavigationDiagnostics.Models
{
    public class OdoGainModel : WritableFieldInt
    {
        public OdoGainModel() :
            base("v1/setup/odometer/gain")
        {
        }
    }
}
