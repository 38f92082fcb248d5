using System;
using System.Threading;

namespace Lantedor.QualaZo.CurbSense.ValueObjects
{
    /// <summary>
    /// A read waiting in the upload repository; each item gets its own creation number.
    /// </summary>
    public class ReadUploadItem
    {
        private static int s_lastCreationId;

        public ReadUploadItem(Guid readId)
        {
            ReadId = readId;
            CreationId = Interlocked.Increment(ref s_lastCreationId);
        }

        /// <summary>
        /// Gets the unique number of the item, the key of the repository's processing list.
        /// </summary>
        public int CreationId { get; }

        /// <summary>
        /// Gets the identifier of the read to upload.
        /// </summary>
        public Guid ReadId { get; }

        /// <summary>
        /// Gets or sets whether the last upload attempt of the item failed.
        /// </summary>
        public bool IsInErrorMode { get; set; }
    }
}
