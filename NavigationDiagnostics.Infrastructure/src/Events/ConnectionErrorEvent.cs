using Prism.Events;

namespace NavigationDiagnostics.Infrastructure.Events
{
    /// <summary>
    /// Event for when client is unable to connect to server
    /// </summary>
    public class ConnectionErrorEvent : PubSubEvent<int>
    {
    }
}
