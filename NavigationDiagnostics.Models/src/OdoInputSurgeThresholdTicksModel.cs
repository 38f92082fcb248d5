/*
 * Tick jump that counts as an odometer input surge.
 */
namespace NavigationDiagnostics.Models
{
    public class OdoInputSurgeThresholdTicksModel : WritableFieldInt
    {
        public OdoInputSurgeThresholdTicksModel() :
            base("v1/setup/odometer/input-surge-threshold-ticks")
        {
        }
    }
}
