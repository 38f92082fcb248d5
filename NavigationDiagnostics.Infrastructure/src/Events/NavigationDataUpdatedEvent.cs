using System.Collections.Generic;
using Prism.Events;

namespace NavigationDiagnostics.Infrastructure.Events
{
    /// <summary>
    /// Event for when navigation data has been updated
    /// </summary>
    public class NavigationDataUpdatedEvent : PubSubEvent<IEnumerable<INavigationField>>
    {
    }
}
