using Prism.Events;

namespace NavigationDiagnostics.Infrastructure.Events
{
    /// <summary>
    /// Event for when application closes
    /// </summary>
    public class ApplicationClosingEvent : PubSubEvent<bool>
    {
    }
}
