using System;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Describes the different states of a status.
    /// The status type describes the current state of the offload process and the next possible step.
    /// </summary>
    [Flags]
    public enum PatrollerOffloadStatusType
    {
        /// <summary>
        /// The offload state is not known (no offload provider).
        /// </summary>
        Unknown = 0x00,

        /// <summary>
        /// LPRIdle. No operation is taking place.
        /// </summary>
        None = 0x01,

        /// <summary>
        /// LPROffloadStarted. LPR offload has started.
        /// </summary>
        Started = 0x02,

        /// <summary>
        /// LPROffloadCancelled. LPR offload has been cancelled prematurely.
        /// </summary>
        Cancelled = 0x04,

        /// <summary>
        /// LPROffloadFailed. An error occured during the offload process.
        /// </summary>
        Failed = 0x08,

        /// <summary>
        /// LPROffloadSucceeded. LPR offload has been successfully completed.
        /// </summary>
        Succeeded = 0x10,
    }
}
