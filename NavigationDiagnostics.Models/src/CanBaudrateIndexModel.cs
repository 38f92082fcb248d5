/*
 * Index of the CAN bus baud rate.
 */
namespace NavigationDiagnostics.Models
{
    public class CanBaudrateIndexModel : WritableFieldInt
    {
        public CanBaudrateIndexModel() :
            base("v1/setup/can/baudrate-index")
        {
        }
    }
}
