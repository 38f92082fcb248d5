#region Using Directives

using System;

#endregion

namespace Lantedor.QualaZo.Common.Enumerations
{
    /// <summary>
    /// Enumeration of possible states of an offload transfer.
    /// </summary>
    [Flags]
    public enum OffloadStatusType
    {
        /// <summary>
        /// Offload never occured
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_NEVER")]
        None = 1,

        /// <summary>
        /// Offload in progress
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_STARTED")]
        Started = 1 << 1,

        /// <summary>
        /// Offload was cancelled
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_CANCELLED")]
        Cancelled = 1 << 2,

        /// <summary>
        /// Offload failed
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_FAILED")]
        Failed = 1 << 3,

        /// <summary>
        /// Offload succeeded
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_SUCCEEDED")]
        Succeeded = 1 << 4,

        /// <summary>
        /// Stored data is being processed (deleted) outside an offload.
        /// </summary>
        DataProcessing = 1 << 5
    }

}
