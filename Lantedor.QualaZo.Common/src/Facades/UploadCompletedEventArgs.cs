namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Event args for the event triggered by the upload of data to the server.
    /// </summary>
    public sealed class UploadCompletedEventArgs : UploadEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UploadCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="remainingReadsCount">The count of remaining reads left to upload.</param>
        /// <param name="remainingTireImagesSetCount">The remaining tires images set left to upload.</param>
        public UploadCompletedEventArgs(uint remainingReadsCount, uint remainingTireImagesSetCount) : base(remainingReadsCount, remainingTireImagesSetCount)
        { }
    }
}
