using System;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Arguments when the Download Info is changed.
    /// </summary>
    public sealed class DownloadInfoStatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The download info of the status changed event.
        /// </summary>
        public DownloadInfo DownloadInfo { get; private set; }

        /// <summary>
        /// Get or set if the component is being deleted
        /// </summary>
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="downloadInfo">The download info that changed.</param>
        public DownloadInfoStatusChangedEventArgs(DownloadInfo downloadInfo)
        {
            // IsDeleted is left false here. A handler must set it itself to mark that the
            // component is being deleted.
            DownloadInfo = downloadInfo;
        }
    }
}
