/*
 * Action taken on an odometer input surge.
 */
namespace NavigationDiagnostics.Models
{
    public class OdoInputSurgeActionModel : WritableFieldInt
    {
        public OdoInputSurgeActionModel() :
            base("v1/setup/odometer/input-surge-action")
        {
        }
    }
}
