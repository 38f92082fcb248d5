namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Event args for the event triggered by the start of data upload to the server.
    /// </summary>
    public sealed class UploadStartedEventArgs : UploadEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UploadStartedEventArgs"/> class.
        /// </summary>
        /// <param name="remainingReadsCount">The count of remaining reads left to upload.</param>
        /// <param name="remainingTireImagesSetCount">The remaining tires images set left to upload.</param>
        public UploadStartedEventArgs(uint remainingReadsCount, uint remainingTireImagesSetCount)
            : base(remainingReadsCount, remainingTireImagesSetCount)
        { }
    }
}
