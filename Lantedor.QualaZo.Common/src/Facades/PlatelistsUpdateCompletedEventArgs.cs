namespace Lantedor.QualaZo.Common.Facades
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Represents the event arguments for <see cref="Session.PlatelistUpdateCompleted"/>.
    /// </summary>
    public class PlatelistsUpdateCompletedEventArgs : EventArgs
    {
        #region Public Properties

        /// <summary>
        /// Gets the information to know which platelist were downloaded, download errors if any and files path.
        /// </summary>
        public IEnumerable<DownloadInfo> DownloadInfos { get; private set; }

        /// <summary>
        /// Gets the end date and time of the update.
        /// </summary>
        public DateTime EndDateTime { get; private set; }

        /// <summary>
        /// Gets the start date and time of the update.
        /// </summary>
        public DateTime StartDateTime { get; private set; }

        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PlatelistsUpdateCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="startDateTime">The start date and time of the update.</param>
        /// <param name="endDatetime">The end date and time of the update.</param>
        /// <param name="downloadInfos">Download information.</param>
        public PlatelistsUpdateCompletedEventArgs(DateTime startDateTime, DateTime endDatetime, IEnumerable<DownloadInfo> downloadInfos)
        {
            // endDatetime is not checked against startDateTime, so the range may be empty or
            // reversed.
            StartDateTime = startDateTime;
            EndDateTime = endDatetime;
            // The sequence is kept as passed, with no copy. A lazy or later-modified sequence is
            // seen by every handler as it is at enumeration time, and it may be null.
            DownloadInfos = downloadInfos;
        }

        #endregion Constructors
    }
}
