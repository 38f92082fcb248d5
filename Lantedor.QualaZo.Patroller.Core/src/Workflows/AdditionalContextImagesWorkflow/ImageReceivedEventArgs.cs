namespace Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow
{
    using System;

    /// <summary>
    /// Carries a raw frame with the time it was acquired.
    /// </summary>
    public sealed class ImageReceivedEventArgs : EventArgs
    {
        public byte[] ImageData { get; }

        /// <summary>
        /// The time at which the image was acquired.
        /// </summary>
        public DateTime TimeStamp { get; }

        public ImageReceivedEventArgs(byte[] imageData, DateTime timestamp)
        {
            ImageData = imageData;
            TimeStamp = timestamp;
        }
    }
}
