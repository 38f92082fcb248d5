using Prism.Events;

namespace NavigationDiagnostics.Infrastructure.Events
{
    /// <summary>
    /// Event for when connection state is changed
    /// </summary>
    public class ConnectionStateChangeEvent : PubSubEvent<bool>
    {
    }
}
