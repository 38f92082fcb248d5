/*
 * One log event record, with its date and time as strings and its severity, source and message as
 * their own types.
 */
namespace NavigationDiagnostics.Models
{
    public class BlobEventItem
    {
        public BlobEventItem() { }
        public string date { get; set; }
        public string time { get; set; }
        public BlobEventSeverity severity { get; set; }
        public BlobEventSource source { get; set; }
        public BlobEventMessage message { get; set; }
        public string context { get; set; }
    }
}
