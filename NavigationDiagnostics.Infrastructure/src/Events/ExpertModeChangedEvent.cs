using Prism.Events;

namespace NavigationDiagnostics.Infrastructure.Events
{
    /// <summary>
    /// Event for when Expert mode is changed
    /// </summary>
    public class ExpertModeChangedEvent : PubSubEvent<bool>
    {
    }
}
