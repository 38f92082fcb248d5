/*
 * Instrumentation counters of the navigation firmware, polled while recording; the fields are kept as received.
 */
namespace NavigationDiagnostics.Models
{
    public class InstrumentationModel : RawFieldsModel
    {
        public InstrumentationModel() :
            base("v1/diagnostic/instrumentation")
        {
        }
    }
}
