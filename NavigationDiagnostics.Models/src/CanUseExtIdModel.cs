/*
 * Use of extended (29-bit) CAN identifiers, 0 or 1.
 */
namespace NavigationDiagnostics.Models
{
    public class CanUseExtIdModel : WritableFieldInt
    {
        public CanUseExtIdModel() :
            base("v1/setup/can/use-ext-id")
        {
        }
    }
}
