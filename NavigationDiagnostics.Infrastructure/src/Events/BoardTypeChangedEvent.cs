/*
 * Declares a Prism publish-subscribe event whose payload is a BoardTypeId, together with the enum
 * listing the three board types it can carry and the state of no board detected.
 */
using Prism.Events;

namespace NavigationDiagnostics.Infrastructure.Events
{
    /// <summary>
    /// Event for when board type is changed
    /// </summary>
    public class BoardTypeChangedEvent : PubSubEvent<BoardTypeId>
    {
    }
}

namespace NavigationDiagnostics.Infrastructure
{
    /// <summary>
    /// Defines ID for board types.
    /// </summary>
    public enum BoardTypeId
    {
        SharpX,
        SharpZ3_ADR,
        SharpZ3_RTK,
        NotDetected
    }
}
