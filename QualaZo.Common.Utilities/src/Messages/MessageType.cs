/*
 * Message kinds backed by int, from DebugInfo as 0 to Popup as 5.
 */
namespace QualaZo.Common.Utilities.Messages
{
    public enum MessageType : int
    {
        DebugInfo,
        Info,
        Warning,
        Error,
        FatalError,
        Popup
    }
}
