using System.Net;
using Prism.Events;

namespace NavigationDiagnostics.Infrastructure.Events
{
    /// <summary>
    /// Event for when client attempts to connect
    /// </summary>
    public class ConnectEvent : PubSubEvent<IPAddress>
    {
    }
}
