/*
 * Inhibition of the CAN receive filter, 0 or 1.
 */
namespace NavigationDiagnostics.Models
{
    public class CanInhibitRxFilteringModel : WritableFieldInt
    {
        public CanInhibitRxFilteringModel() :
            base("v1/setup/can/inhibit-rx-filtering")
        {
        }
    }
}
