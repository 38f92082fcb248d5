/*
 * TCP/IP stack statistics of the unit, polled while recording; the fields are kept as received.
 */
namespace NavigationDiagnostics.Models
{
    public class DiagUipTcpModel : RawFieldsModel
    {
        public DiagUipTcpModel() :
            base("v1/diagnostic/uip-tcp")
        {
        }
    }
}
