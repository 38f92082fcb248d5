using System;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// State of one plate list download, as shown to the user interface.
    /// </summary>
    public sealed class DownloadInfo
    {
        public Guid PlateListId { get; set; }

        public string PlateListName { get; set; }

        public string Category { get; set; }

        public HitType HitType { get; set; }

        public DownloadInfoStatus Status { get; set; }

        public int Count { get; set; }

        public DeltaCounters DeltaCounters { get; set; }

        public bool IsCovert { get; set; }

        public bool IsSimpleMatcherForced { get; set; }

        public string LocalFilePath { get; set; }

        public string SchemaFilePath { get; set; }

        public string LastWriteTime { get; set; }

        public string SourceLastModified { get; set; }

        public PlateListUpdateType PlateListUpdateType { get; set; }
    }
}
