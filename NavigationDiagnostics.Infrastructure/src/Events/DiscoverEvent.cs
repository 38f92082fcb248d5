using System.Collections.Generic;
using System.Net;
using Prism.Events;

namespace NavigationDiagnostics.Infrastructure.Events
{
    /// <summary>
    /// Event for when client attempts to discover servers
    /// </summary>
    public class DiscoverEvent : PubSubEvent<IEnumerable<IPAddress>>
    {
    }
}
