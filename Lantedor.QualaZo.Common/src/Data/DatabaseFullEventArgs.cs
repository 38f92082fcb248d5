using System;

namespace Lantedor.QualaZo.Common.Data
{
    /// <summary>
    /// Raised when the database nears its maximum size.
    /// </summary>
    public sealed class DatabaseFullEventArgs : EventArgs
    {
        public DatabaseFullEventArgs(double sizeMb, double maxSizeMb, int thresholdPercent)
        {
            SizeMb = sizeMb;
            MaxSizeMb = maxSizeMb;
            ThresholdPercent = thresholdPercent;
        }

        public double SizeMb { get; private set; }

        public double MaxSizeMb { get; private set; }

        /// <summary>
        /// Percentage of MaxSizeMb at which the event is raised.
        /// </summary>
        public int ThresholdPercent { get; private set; }
    }
}
