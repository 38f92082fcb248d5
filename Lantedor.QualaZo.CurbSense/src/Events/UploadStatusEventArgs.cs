using System;
using Lantedor.QualaZo.CurbSense.ValueObjects;

namespace Lantedor.QualaZo.CurbSense.Events
{
    /// <summary>
    /// Defines the upload status event args.
    /// </summary>
    public sealed class UploadStatusEventArgs : EventArgs
    {
        /// <summary>
        /// Every count property reads through this object, so the args reflect whatever state it
        /// holds.
        /// </summary>
        private readonly UploadProgress m_progress;

        /// <summary>
        /// Gets the error worker count.
        /// </summary>
        public int ErrorWorkerCount => m_progress.ErrorWorkerCount;

        /// <summary>
        /// Current state of the upload progress.
        /// </summary>
        public UploadProgress Progress
        {
            get { return m_progress; }
        }

        /// <summary>
        /// Gets the remaining reads.
        /// </summary>
        public int RemainingReads => m_progress.PendingCount;

        /// <summary>
        /// Gets the upload worker count.
        /// </summary> 
        public int UploadingWorkerCount => m_progress.UploadingWorkerCount;

        /// <summary>
        /// Gets the waiting worker count.
        /// </summary>
        public int WaitingWorkerCount => m_progress.WaitingWorkerCount;

        /// <summary>
        /// Constructor.
        /// </summary>
        public UploadStatusEventArgs(UploadProgress progress)
        {
            // Not checked for null. If a null progress is passed, the count properties throw when
            // read.
            m_progress = progress;
        }
    }
}
