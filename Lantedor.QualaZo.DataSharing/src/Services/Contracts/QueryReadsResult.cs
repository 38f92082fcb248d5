using System.Collections.Generic;
using System.Runtime.Serialization;

using Lantedor.QualaZo.DataSharing.Services.Contracts;

namespace Lantedor.QualaZo.DataSharing.Services.Contracts
{
    /// <summary>
    /// Query reads result.
    /// </summary>
    [DataContract(Namespace = "QualaZo")]
    public class QueryReadsResult
    {
        /// <summary>
        /// Gets or sets the continuation token. No more data is available if null or empty.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string ContinuationToken { get; set; }

        /// <summary>
        /// Gets or sets the count of the results.
        /// </summary>
        [DataMember(IsRequired = true)]
        public int Count { get; set; }

        /// <summary>
        /// Gets or sets the results.
        /// </summary>
        [DataMember(IsRequired = true)]
        public IEnumerable<ReadEvent> Results { get; set; }
    }
}
