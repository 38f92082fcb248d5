/*
 * Binds a UDP socket to the given port on every local interface with address reuse on, so other
 * processes can bind the same port, and reports each finished asynchronous receive through
 * UdpPacketReceived. A caller subscribes, then calls BeginReceive to arm one receive; when a
 * datagram arrives, Receive raises the event with event args built from the async result, and
 * EndReceive turns that result into the payload bytes. Each BeginReceive arms only one receive, so
 * it must be called again for every further packet. Setup failures in the constructor are logged
 * as warnings, then thrown to the caller.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Lantedor.QualaZo.Common.Diagnostics;

namespace Lantedor.QualaZo.Common.Networking
{
    /// <summary>
    /// Udp Client Listener which listens for Udp from Clients.
    /// User needs to subscribe to UdpPacketReceived event to receive the Udp packets sent by Clients.
    /// </summary>
    public class UdpClientListener : IUdpClientListener, IDisposable
    {
        /// <summary>
        /// UDP receive event.
        /// </summary>
        public event EventHandler<UdpPacketReceivedEventArgs> UdpPacketReceived;

        #region Local fields
        /// <summary>
        /// Stays null if creating the client throws; Dispose checks for that.
        /// </summary>
        private readonly UdpClient m_udpListener;
        private bool m_disposed;

        /// <summary>
        /// Message manager
        /// </summary>
        protected readonly IMessageManager Logger;
        #endregion

        /// <summary>
        /// Utility Constructor to create a new Udp listener at Port
        /// </summary>
        /// <param name="port">Port to create a listener.</param>
        /// <param name="logger">Message manager</param>
        /// <remarks>
        /// You can sign up to the port returned with BeingReceive to receive messages.
        /// </remarks>
        public UdpClientListener(int port, IMessageManager logger)
        {
            Logger = logger;
            try
            {
                // IPAddress.Any accepts datagrams sent to any local address on this port.
                var localEp = new IPEndPoint(IPAddress.Any, port);

                // ExclusiveAddressUse is cleared and ReuseAddress is set before Bind, because
                // sharing options only take effect on a socket that is not yet bound.
                m_udpListener = new UdpClient
                {
                    ExclusiveAddressUse = false
                };
                m_udpListener.Client.SetSocketOption(
                    SocketOptionLevel.Socket,
                    SocketOptionName.ReuseAddress, true);
                m_udpListener.Client.Bind(localEp);
            }
            catch (Exception ex)
            {
                // The exception is passed on, so no listener without a bound client is returned;
                // the warning uses the UdpClient type name as its source.
                Logger.PostWarning(nameof(UdpClient), $"Failed to create a new Udp Client. {ex.Message}");
                throw;
            }
        }

        /// <summary>
        /// IDispose implementation.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Tell the GC that the Finalize process no longer needs
            // to be run for this object.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// IDispose implementation.
        /// </summary>
        /// <param name="disposing">True if disposing, false otherwise.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls no-ops.
            if (!m_disposed)
            {
                // The finalizer passes false, so the client is only closed through an explicit
                // Dispose.
                if (disposing)
                {
                    if (m_udpListener != null)
                    {
                        m_udpListener.Close();
                        m_udpListener.Dispose();
                    }
                }
                m_disposed = true;
            }
        }

        /// <summary>
        /// Finalizer to ensure Dispose is called.
        /// </summary>
        ~UdpClientListener()
        {
            Dispose(false);
        }

        /// <summary>
        /// Begins receiving new UDP packets asynchronously.
        /// </summary>
        public void BeginReceive()
        {
            m_udpListener.BeginReceive(Receive, null);
        }

        /// <summary>
        /// Handles the end reception of new message packets
        /// and returns the received bytes back to the caller.
        /// </summary>
        /// <param name="result">Reception context</param>
        /// <returns>Bytes received on Udp Client port</returns>
        public byte[] EndReceive(IAsyncResult result)
        {
            IPEndPoint remoteIpEndPoint = null;
            // UdpClient fills in the sender's endpoint, but only the payload is returned; each
            // result from BeginReceive can be ended once.
            return m_udpListener.EndReceive(result, ref remoteIpEndPoint);
        }

        private void Receive(IAsyncResult result)
        {
            // Runs on the thread that completes the asynchronous receive, not on the thread that
            // called BeginReceive.
            UdpPacketReceived?.Invoke(this, new UdpPacketReceivedEventArgs(result));
        }
    }
}
