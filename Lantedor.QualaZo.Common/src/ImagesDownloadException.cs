using System;

namespace Lantedor.QualaZo.Common
{
    /// <summary>
    /// Exception thrown when an error occurs during the download of hotlist images.
    /// </summary>
    public sealed class ImagesDownloadException : Exception
    {
        /// <summary>
        /// The fixed message keeps callers uniform; the specific cause is carried only by the inner
        /// exception.
        /// </summary>
        private const string ErrMsg = "An error occurred trying to download the images";

        /// <summary>
        /// Constructor.
        /// </summary>
        public ImagesDownloadException(Exception innerException)
            : base(ErrMsg, innerException)
        {
        }
    }
}
