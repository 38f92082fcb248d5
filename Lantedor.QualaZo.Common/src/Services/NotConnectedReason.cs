/*
 * Lists why a connection is absent; None is the default value, zero.
 */
namespace Lantedor.QualaZo.Common.Services
{
    public enum NotConnectedReason
    {
        None,
        ConnectionLost,
        InitialTimeout,
    }
}
