using System;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// How many reads and tire image sets remain to upload.
    /// </summary>
    public abstract class UploadEventArgs : EventArgs
    {
        protected UploadEventArgs(uint remainingReadsCount, uint remainingTireImagesSetCount)
        {
            RemainingReadsCount = remainingReadsCount;
            RemainingTireImagesSetCount = remainingTireImagesSetCount;
        }

        public uint RemainingReadsCount { get; private set; }

        public uint RemainingTireImagesSetCount { get; private set; }
    }
}
