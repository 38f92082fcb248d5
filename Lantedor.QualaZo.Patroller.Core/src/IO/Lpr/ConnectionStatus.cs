/*
 * Connection states for an LPR link, distinguishing a lost connection from a timeout.
 */
namespace Lantedor.QualaZo.Patroller.Core.IO.Lpr
{
    internal enum ConnectionStatus
    {
        Startup,
        Connected,
        NotConnectedConnectionLost,
        NotConnectedTimeout
    }
}
