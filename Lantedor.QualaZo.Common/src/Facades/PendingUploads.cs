namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Represents information about the processing queue of an QualaZo patroller.
    /// </summary>
    public sealed class PendingUploads
    {
        #region Public Properties

        /// <summary>
        /// Gets the remaining reads to uploaded.
        /// </summary>
        public uint RemainingReads { get; private set; }

        /// <summary>
        /// Gets the remaining tire images set to uploaded.
        /// </summary>
        public uint RemainingTireImagesSet { get; private set; }

        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PendingUploads"/> class.
        /// </summary>
        public PendingUploads(uint remainingReads, uint remainingTireImagesSet)
        {
            // The counts are unsigned, so a queue can never report a negative backlog. Zero for
            // both means nothing is left to upload.
            RemainingReads = remainingReads;
            RemainingTireImagesSet = remainingTireImagesSet;
        }

        #endregion Contructors
    }
}
