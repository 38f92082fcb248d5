using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Matching.Net
{
    /// <summary>
    /// Defines the delta result data.
    /// </summary>
    internal struct DownloadDeltaResult
    {
        /// <summary>
        /// Gets or sets a value indicating whether the last download succeeded.
        /// </summary>
        public bool Succeeded { get; set; }

        /// <summary>
        /// Gets or sets the delta counters.
        /// </summary>
        public DeltaCounters DeltaCounters { get; set; }
    }
}
