using System;
using System.Collections.Generic;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Common.Matching
{
    /// <summary>
    /// Raised by the matching when an update of the plate lists ends: when it started and ended,
    /// and what was downloaded for each list.
    /// </summary>
    public class PlatelistsUpdateCompletedEventArgs : EventArgs
    {
        public PlatelistsUpdateCompletedEventArgs(DateTime startDateTime, DateTime endDateTime, IEnumerable<DownloadInfo> downloadInfos)
        {
            StartDateTime = startDateTime;
            EndDateTime = endDateTime;
            DownloadInfos = downloadInfos;
        }

        public IEnumerable<DownloadInfo> DownloadInfos { get; private set; }

        public DateTime EndDateTime { get; private set; }

        public DateTime StartDateTime { get; private set; }
    }
}
