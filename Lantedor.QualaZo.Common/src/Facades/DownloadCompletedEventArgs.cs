using System;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Event args fired when download completed.
    /// </summary>
    public sealed class DownloadCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the number of reads downloaded.
        /// </summary>
        public uint ReadsCount { get; private set; }

        /// <summary>
        /// Event args fired when download completed.
        /// </summary>
        /// <param name="readsCount">Numbers of reads in the download.</param>
        public DownloadCompletedEventArgs(uint readsCount)
        {
            // The count is unsigned, so a download can report zero reads but never a negative
            // number.
            ReadsCount = readsCount;
        }
    }
}
