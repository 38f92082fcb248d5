/*
 * Speed jump, in km/h, that counts as an odometer input surge.
 */
namespace NavigationDiagnostics.Models
{
    public class OdoInputSurgeThresholdKphModel : WritableFieldInt
    {
        public OdoInputSurgeThresholdKphModel() :
            base("v1/setup/odometer/input-surge-threshold-kph")
        {
        }
    }
}
