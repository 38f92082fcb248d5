/*
 * Odometer input offset.
 */
namespace NavigationDiagnostics.Models
{
    public class OdoOffsetModel : WritableFieldInt
    {
        public OdoOffsetModel() :
            base("v1/setup/odometer/offset")
        {
        }
    }
}
