using System;

namespace Lantedor.QualaZo.Common.Networking
{
    /// <summary>
    /// Listens for incoming UDP packets.
    /// </summary>
    public interface IUdpClientListener : IDisposable
    {
        /// <summary>
        /// Raised when a UDP packet is received.
        /// </summary>
        event EventHandler<UdpPacketReceivedEventArgs> UdpPacketReceived;

        /// <summary>
        /// Starts receiving a packet asynchronously.
        /// </summary>
        void BeginReceive();

        /// <summary>
        /// Ends a pending asynchronous receive.
        /// </summary>
        /// <param name="result">The result of the asynchronous operation.</param>
        /// <returns>The received data.</returns>
        byte[] EndReceive(IAsyncResult result);
    }
}
