namespace Lantedor.QualaZo.CurbSense.ValueObjects
{
    /// <summary>
    /// Snapshot of an upload workflow: the items still to upload and how its workers are busy.
    /// </summary>
    public struct UploadProgress
    {
        public UploadProgress(int pendingCount, int uploadingWorkerCount, int waitingWorkerCount, int errorWorkerCount)
        {
            PendingCount = pendingCount;
            UploadingWorkerCount = uploadingWorkerCount;
            WaitingWorkerCount = waitingWorkerCount;
            ErrorWorkerCount = errorWorkerCount;
        }

        /// <summary>
        /// Gets the number of items waiting for upload or being uploaded.
        /// </summary>
        public int PendingCount { get; }

        /// <summary>
        /// Gets the number of workers uploading without error.
        /// </summary>
        public int UploadingWorkerCount { get; }

        /// <summary>
        /// Gets the number of workers waiting for an item.
        /// </summary>
        public int WaitingWorkerCount { get; }

        /// <summary>
        /// Gets the number of workers in error.
        /// </summary>
        public int ErrorWorkerCount { get; }

        /// <summary>
        /// Adds up the progress of two workflows.
        /// </summary>
        public static UploadProgress Combine(UploadProgress first, UploadProgress second)
        {
            return new UploadProgress(first.PendingCount + second.PendingCount,
                                      first.UploadingWorkerCount + second.UploadingWorkerCount,
                                      first.WaitingWorkerCount + second.WaitingWorkerCount,
                                      first.ErrorWorkerCount + second.ErrorWorkerCount);
        }
    }
}
