/*
 * The SNTP time server that ImmAdapter starts for the camera units: it listens on the UDP port of
 * the SynchSharpTimeOnPatrollerTimePort setting and answers each client request (RFC 4330) with
 * this machine's clock, so the units keep the patroller's time.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Lantedor.QualaZo.Common.Diagnostics;

namespace Lantedor.QualaZo.Patroller.Core.Net.Time
{
    internal sealed class PatrollerSntpServer : IDisposable
    {
        private const string SourceName = "PatrollerSntpServer";
        private const int PacketSize = 48;
        private static readonly DateTime NtpEpoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private readonly IMessageManager m_messageManager;
        private UdpClient m_udpClient;
        private Thread m_thread;

        public PatrollerSntpServer(IMessageManager messageManager)
        {
            m_messageManager = messageManager;
        }

        public int Port { get; private set; }

        public void Initialize(int port)
        {
            try
            {
                m_udpClient = new UdpClient(new IPEndPoint(IPAddress.Any, port));
                Port = ((IPEndPoint)m_udpClient.Client.LocalEndPoint).Port;
                m_thread = new Thread(Listen) { IsBackground = true, Name = SourceName };
                m_thread.Start();
                m_messageManager.PostDebugInfo(SourceName, $"SNTP server listening on port {Port}.");
            }
            catch (SocketException exception)
            {
                m_messageManager.PostError(SourceName, $"Cannot start the SNTP server on port {port}.", exception);
            }
        }

        public void Dispose()
        {
            m_udpClient?.Close();
            m_udpClient = null;
        }

        private void Listen()
        {
            var udpClient = m_udpClient;
            while (udpClient != null)
            {
                try
                {
                    var remote = new IPEndPoint(IPAddress.Any, 0);
                    byte[] request = udpClient.Receive(ref remote);
                    DateTime received = DateTime.UtcNow;
                    if (request.Length < PacketSize)
                    {
                        continue;
                    }

                    byte[] reply = BuildReply(request, received);
                    udpClient.Send(reply, reply.Length, remote);
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (SocketException exception)
                {
                    if (m_udpClient == null)
                    {
                        return;
                    }
                    m_messageManager.PostDebugInfo(SourceName, "SNTP request failed.", exception);
                }
            }
        }

        internal static byte[] BuildReply(byte[] request, DateTime receivedUtc)
        {
            var reply = new byte[PacketSize];
            int version = (request[0] >> 3) & 0x07;
            // Leap indicator 0, the client's version, mode 4 (server).
            reply[0] = (byte)((version << 3) | 4);
            reply[1] = 1; // stratum: primary reference
            reply[2] = request[2]; // poll interval
            reply[3] = 0xEC; // precision: about 2^-20 s
            // Reference identifier "LOCL".
            reply[12] = (byte)'L';
            reply[13] = (byte)'O';
            reply[14] = (byte)'C';
            reply[15] = (byte)'L';
            WriteTimestamp(reply, 16, receivedUtc); // reference timestamp
            Buffer.BlockCopy(request, 40, reply, 24, 8); // originate = client's transmit timestamp
            WriteTimestamp(reply, 32, receivedUtc); // receive timestamp
            WriteTimestamp(reply, 40, DateTime.UtcNow); // transmit timestamp
            return reply;
        }

        private static void WriteTimestamp(byte[] buffer, int offset, DateTime utc)
        {
            ulong ticks = (ulong)(utc - NtpEpoch).Ticks;
            ulong seconds = ticks / TimeSpan.TicksPerSecond;
            ulong fraction = (ticks % TimeSpan.TicksPerSecond) * 0x100000000UL / TimeSpan.TicksPerSecond;
            for (int i = 0; i < 4; i++)
            {
                buffer[offset + i] = (byte)(seconds >> (24 - 8 * i));
                buffer[offset + 4 + i] = (byte)(fraction >> (24 - 8 * i));
            }
        }
    }
}
