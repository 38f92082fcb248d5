using System;
using System.Net;
using System.Threading.Tasks;

namespace Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow
{
    /// <summary>
    /// Interface of WebRequestStreamParser.
    /// </summary>
    public interface IWebRequestStreamParser
    {
        /// <summary>
        /// Gets or sets the ContentCount. If the ContentCount is less than the stream parameter dictionarycount, skip counting.
        /// </summary>
        int ContentCount { get; set; }

        /// <summary>
        /// Gets or sets the SkipCount.
        /// </summary>
        int SkipCount { get; set; }

        /// <summary>
        /// Event raised when an image (MJPEG part) is received.
        /// </summary>
        event EventHandler<ImageReceivedEventArgs> ImageReceived;

        /// <summary>Request mjpeg data and parse it with a multipart parser.</summary>
        /// <param name="sourceUrl">The source URL.</param>
        /// <param name="credential">The credential.</param>
        Task RequestAndParseMjpegRequest(string sourceUrl, NetworkCredential credential);

        /// <summary>Cancels the pending request and wait to stop reading.</summary>
        void StopParsing();
    }
}
