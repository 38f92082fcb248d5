using Prism.Events;

namespace NavigationDiagnostics.Infrastructure.Events
{
    /// <summary>
    /// Event for when client connection times out
    /// </summary>
    public class ConnTimeoutStateChangeEvent : PubSubEvent<bool>
    {
    }
}
