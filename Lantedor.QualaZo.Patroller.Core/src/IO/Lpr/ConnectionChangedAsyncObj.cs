/*
 * Wraps a connection status as an async object of the connection-changed kind, identified by that
 * status's text.
 */
namespace Lantedor.QualaZo.Patroller.Core.IO.Lpr
{
    using Lantedor.QualaZo.Common.Threading;

    internal class ConnectionChangedAsyncObj : IAsyncObj
    {
        public AsyncType AsyncID => AsyncType.ConnectionChanged;
        /// <summary>
        /// Recomputed on each read, so it follows any later change to ConnectionStatus.
        /// </summary>
        public string Identifier => ConnectionStatus.ToString();
        public ConnectionStatus ConnectionStatus { get; set; }
    }
}
