using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Lantedor.QualaZo.Common.Diagnostics;

namespace Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow
{
    /// <summary>
    /// Requests an MJPEG stream over HTTP and raises ImageReceived for each image of the
    /// multipart response, the parts being separated by the boundary line.
    /// </summary>
    public class WebRequestStreamParser : IWebRequestStreamParser
    {
        private const string LogSourceName = nameof(WebRequestStreamParser);
        private static readonly byte[] HeaderEnd = Encoding.ASCII.GetBytes("\r\n\r\n");

        private readonly string m_contentType;
        private readonly byte[] m_boundary;
        private readonly IMessageManager m_messageManager;
        private volatile bool m_stopped;
        private HttpWebRequest m_request;

        public WebRequestStreamParser(string contentType, string boundary, IMessageManager messageManager)
        {
            m_contentType = contentType;
            m_boundary = Encoding.ASCII.GetBytes(boundary);
            m_messageManager = messageManager;
        }

        /// <summary>
        /// Number of images received.
        /// </summary>
        public int ContentCount { get; set; }

        /// <summary>
        /// Number of parts skipped because they held no image.
        /// </summary>
        public int SkipCount { get; set; }

        public event EventHandler<ImageReceivedEventArgs> ImageReceived;

        public async Task RequestAndParseMjpegRequest(string sourceUrl, NetworkCredential credential)
        {
            m_stopped = false;
            m_request = WebRequest.CreateHttp(sourceUrl);
            m_request.Accept = m_contentType;
            m_request.Credentials = credential;

            using (var response = await m_request.GetResponseAsync().ConfigureAwait(false))
            using (var stream = response.GetResponseStream())
            {
                var data = new MemoryStream();
                var chunk = new byte[16384];
                int count;
                while (!m_stopped && (count = await stream.ReadAsync(chunk, 0, chunk.Length).ConfigureAwait(false)) > 0)
                {
                    data.Write(chunk, 0, count);
                    data = ExtractParts(data, false);
                }

                if (!m_stopped)
                {
                    ExtractParts(data, true);
                }
            }

            m_messageManager.PostInfo(LogSourceName, $"MJPEG stream from `{sourceUrl}` ended after {ContentCount} image(s).");
        }

        public void StopParsing()
        {
            m_stopped = true;
            m_request?.Abort();
        }

        /// <summary>
        /// Raises every complete part of <paramref name="data"/> (a part is complete when the next
        /// boundary has arrived, or at the end of the stream) and returns what is left.
        /// </summary>
        private MemoryStream ExtractParts(MemoryStream data, bool endOfStream)
        {
            var buffer = data.GetBuffer();
            var length = (int)data.Length;
            var start = IndexOf(buffer, length, m_boundary, 0);
            while (start >= 0)
            {
                var partStart = start + m_boundary.Length;
                var next = IndexOf(buffer, length, m_boundary, partStart);
                if (next < 0 && !endOfStream)
                {
                    break;
                }

                var partEnd = next < 0 ? length : next;
                RaisePart(buffer, partStart, partEnd);
                start = next;
            }

            var rest = new MemoryStream();
            var keepFrom = start < 0 ? (endOfStream ? length : Math.Max(0, length - m_boundary.Length)) : start;
            rest.Write(buffer, keepFrom, length - keepFrom);
            return rest;
        }

        private void RaisePart(byte[] buffer, int partStart, int partEnd)
        {
            var headerEnd = IndexOf(buffer, partEnd, HeaderEnd, partStart);
            var bodyStart = headerEnd < 0 ? partEnd : headerEnd + HeaderEnd.Length;
            var bodyEnd = partEnd;
            while (bodyEnd > bodyStart && (buffer[bodyEnd - 1] == '\r' || buffer[bodyEnd - 1] == '\n'))
            {
                bodyEnd--;
            }

            if (bodyEnd <= bodyStart)
            {
                SkipCount++;
                return;
            }

            var image = new byte[bodyEnd - bodyStart];
            Array.Copy(buffer, bodyStart, image, 0, image.Length);
            ContentCount++;
            ImageReceived?.Invoke(this, new ImageReceivedEventArgs(image, DateTime.UtcNow));
        }

        private static int IndexOf(byte[] buffer, int length, byte[] pattern, int from)
        {
            for (var i = from; i <= length - pattern.Length; i++)
            {
                var j = 0;
                while (j < pattern.Length && buffer[i + j] == pattern[j])
                {
                    j++;
                }

                if (j == pattern.Length)
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
