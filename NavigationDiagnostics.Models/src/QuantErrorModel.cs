/*
 * Wheel-tick quantization error of the GPS receiver.
 */
namespace NavigationDiagnostics.Models
{
    public class QuantErrorModel : WritableFieldInt
    {
        public QuantErrorModel() :
            base("v1/setup/gps/quantError")
        {
        }
    }
}
