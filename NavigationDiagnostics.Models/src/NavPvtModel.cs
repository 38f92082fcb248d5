/*
 * Navigation solution (position, velocity, time), polled while recording; the fields are kept as received.
 */
namespace NavigationDiagnostics.Models
{
    public class NavPvtModel : RawFieldsModel
    {
        public NavPvtModel() :
            base("v1/navigation")
        {
        }
    }
}
