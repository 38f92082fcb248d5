using System;
using Newtonsoft.Json;
using Microsoft.Rest;

namespace Lantedor.QualaZo.CurbSense.Client.Generated.Models
{
    /// <summary>
    /// Only the read id is carried. It is nullable, so check it before using it to look up the
    /// read.
    /// </summary>
    public class HitModel
    {
        /// <summary>
        /// Initializes a new instance of the HitModel class.
        /// </summary>
        public HitModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the HitModel class.
        /// </summary>
        public HitModel(System.Guid? readId = default(System.Guid?))
        {
            ReadId = readId;
        }

        [JsonProperty(PropertyName = "readId")]
        public System.Guid? ReadId { get; set; }

    }
}
