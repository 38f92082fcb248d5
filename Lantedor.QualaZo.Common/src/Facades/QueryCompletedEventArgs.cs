using System;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Available information when a real time query is completed.
    /// </summary>
    public class QueryCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// The provider identifier.
        /// </summary>
        public Guid ProviderIdentifier { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="providerId">The provider ID. Watchlist is used by watchlist provider.</param>
        public QueryCompletedEventArgs(Guid providerId)
        {
            ProviderIdentifier = providerId;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public QueryCompletedEventArgs() : this(Guid.Empty)
        {
        }
    }
}
