using System;
using Lantedor.QualaZo.Common.Sensors;

namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// The tire images taken up to this odometry were processed.
    /// </summary>
    public sealed class TireImagesProcessedEventArgs : EventArgs
    {
        public TireImagesProcessedEventArgs(Odometry odometry)
        {
            Odometry = odometry;
        }

        public TireImagesProcessedEventArgs(double odometry)
        {
            ArcLengthDistance = odometry;
        }

        public Odometry Odometry { get; private set; }

        public double ArcLengthDistance { get; private set; }
    }
}
