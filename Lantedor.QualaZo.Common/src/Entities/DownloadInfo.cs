using System;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// State of one plate list (hotlist or permit list) download: which list, its file, how many
    /// plates it holds and how far the download went.
    /// </summary>
    [Serializable]
    public class DownloadInfo : ICloneable
    {
        public Guid PlateListId { get; set; }

        public string PlateListName { get; set; }

        public string Category { get; set; }

        public HitType HitType { get; set; }

        public DownloadInfoStatus Status { get; set; } = DownloadInfoStatus.NotStarted;

        public int Count { get; set; }

        public bool IsCovert { get; set; }

        public bool IsSimpleMatcherForced { get; set; }

        public string FilePath { get; set; }

        public string SchemaFilePath { get; set; }

        public string LastWriteTime { get; set; }

        public string SourceLastModified { get; set; }

        public PlateListUpdateType PlateListUpdateType { get; set; }

        /// <summary>
        /// Plates added and removed by the last delta update.
        /// </summary>
        public DeltaCounters DeltaCounters { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
