using System;

namespace Lantedor.QualaZo.Common.Matching
{
    /// <summary>
    /// Progress of a rematch of past reads: how many reads were matched out of how many.
    /// </summary>
    public sealed class MatchingProgressEventArgs : EventArgs
    {
        public MatchingProgressEventArgs(int processedCount, int totalCount)
        {
            ProcessedCount = processedCount;
            TotalCount = totalCount;
        }

        public int ProcessedCount { get; private set; }

        public int TotalCount { get; private set; }

        public double Percentage
        {
            get { return TotalCount == 0 ? 100 : 100.0 * ProcessedCount / TotalCount; }
        }
    }
}
