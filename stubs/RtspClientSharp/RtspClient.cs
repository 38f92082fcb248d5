// Stand-in for RtspClientSharp (an RTSP client library no registry serves): the client the
// auxiliary camera workflow uses to receive a camera's MJPEG stream. There is no camera here:
// connecting fails as an unreachable camera does, and no frame is ever received.
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using RtspClientSharp.RawFrames;

namespace RtspClientSharp
{
    public enum RtpTransportProtocol
    {
        TCP,
        UDP
    }

    public class ConnectionParameters
    {
        public ConnectionParameters(Uri connectionUri, NetworkCredential credentials)
        {
            ConnectionUri = connectionUri;
            Credentials = credentials;
        }

        public Uri ConnectionUri { get; private set; }

        public NetworkCredential Credentials { get; private set; }

        public RtpTransportProtocol RtpTransport { get; set; }
    }

    public interface IRtspClient : IDisposable
    {
        event EventHandler<RawFrame> FrameReceived;

        Task ConnectAsync(CancellationToken token);

        Task ReceiveAsync(CancellationToken token);
    }

    public class RtspClient : IRtspClient
    {
        public RtspClient(ConnectionParameters connectionParameters)
        {
            ConnectionParameters = connectionParameters;
        }

        public ConnectionParameters ConnectionParameters { get; private set; }

        public event EventHandler<RawFrame> FrameReceived;

        public Task ConnectAsync(CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            throw new WebException("No RTSP server answers at " + ConnectionParameters.ConnectionUri + ".", WebExceptionStatus.ConnectFailure);
        }

        public Task ReceiveAsync(CancellationToken token)
        {
            return Task.Delay(Timeout.Infinite, token);
        }

        public void Dispose()
        {
        }
    }
}

namespace RtspClientSharp.RawFrames
{
    public abstract class RawFrame
    {
        protected RawFrame(DateTime timestamp, ArraySegment<byte> frameSegment)
        {
            Timestamp = timestamp;
            FrameSegment = frameSegment;
        }

        public DateTime Timestamp { get; private set; }

        public ArraySegment<byte> FrameSegment { get; private set; }
    }
}

namespace RtspClientSharp.RawFrames.Video
{
    public class RawJpegFrame : RawFrame
    {
        public RawJpegFrame(DateTime timestamp, ArraySegment<byte> frameSegment)
            : base(timestamp, frameSegment)
        {
        }
    }
}
