/*
 * Holds one received datagram: the sender's endpoint, the byte array supplied at construction, and
 * how many of its bytes are valid.
 */
using System;
using System.Net;

namespace NavigationDiagnostics.Infrastructure
{
    /// <summary>
    /// a received UDP packet.
    /// </summary>
    public class UdpPacket
    {
        /// <summary>
        /// The caller's array reference is kept as is, not copied, and may be longer than the data,
        /// so readers use Length.
        /// </summary>
        private readonly byte[] _buffer;

        /// <summary>
        /// who sent this packet
        /// </summary>
        public IPEndPoint RemoteEndPoint { get; set; }

        /// <summary>
        /// contents of packet
        /// </summary>
        public byte[] Buffer => _buffer;

        /// <summary>
        /// in bytes, length of the contents in Buffer.
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// The buffer is fixed for the packet's life, while RemoteEndPoint and Length are set
        /// afterwards.
        /// </summary>
        public UdpPacket(byte[] buffer)
        {
            _buffer = buffer;
        }
    }
}
