/*
 * Declares a Prism publish-subscribe event carrying a single bool payload.
 */
using Prism.Events;

namespace NavigationDiagnostics.Infrastructure.Events
{
    public class NavServiceUnavailableEvent : PubSubEvent<bool>
    {
    }
}
