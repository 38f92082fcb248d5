using System;

namespace Lantedor.QualaZo.DataSharing.Services
{
    /// <summary>
    /// The period, in UTC, in which the shared reads of a selection are searched.
    /// </summary>
    public sealed class SearchWindow
    {
        public SearchWindow(DateTime fromUtc, DateTime toUtc)
        {
            if (toUtc < fromUtc)
            {
                throw new ArgumentException("The end of the window must not be earlier than its start.", nameof(toUtc));
            }

            FromUtc = fromUtc;
            ToUtc = toUtc;
        }

        public DateTime FromUtc { get; }

        public DateTime ToUtc { get; }
    }
}
