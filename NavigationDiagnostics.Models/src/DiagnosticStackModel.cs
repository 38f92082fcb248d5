/*
 * Stack usage of the navigation firmware tasks, polled while recording; the fields are kept as received.
 */
namespace NavigationDiagnostics.Models
{
    public class DiagnosticStackModel : RawFieldsModel
    {
        public DiagnosticStackModel() :
            base("v1/diagnostic/stack")
        {
        }
    }
}
