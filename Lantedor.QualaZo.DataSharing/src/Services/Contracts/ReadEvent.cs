using System;
using System.Runtime.Serialization;

namespace Lantedor.QualaZo.DataSharing.Services.Contracts
{
    /// <summary>
    /// Read event representation.
    /// </summary>
    [DataContract(Namespace = "QualaZo")]
    public sealed class ReadEvent
    {
        /// <summary>
        /// Gets or sets the read metadata.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string Metadata { get; set; }

        /// <summary>
        /// Gets or sets the modified timestamp.
        /// </summary>
        [DataMember(IsRequired = true)]
        public DateTime ModifiedTimestamp { get; set; }

        /// <summary>
        /// Gets or sets the identifier of the unit that performed the read.
        /// </summary>
        [DataMember(IsRequired = true)]
        public Guid PatrollerId { get; set; }

        /// <summary>
        /// Gets or sets the read identifier.
        /// </summary>
        [DataMember(IsRequired = true)]
        public Guid ReadId { get; set; }

        /// <summary>
        /// Gets or sets the rule identifier.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string RuleId { get; set; }

        /// <summary>
        /// Gets or sets the timestamp of the read in UTC time.
        /// </summary>
        [DataMember(IsRequired = true)]
        public DateTime TimestampUtc { get; set; }
    }
}
