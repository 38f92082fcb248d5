using Newtonsoft.Json;
using Microsoft.Rest;

namespace Lantedor.QualaZo.CurbSense.Client.Generated.Models
{
    /// <summary>
    /// Has a private setter, so StatusCode can be set only through the constructor or by Json.NET
    /// during deserialization.
    /// </summary>
    public class NoContentResult
    {
        /// <summary>
        /// Initializes a new instance of the NoContentResult class.
        /// </summary>
        public NoContentResult()
        {
        }

        /// <summary>
        /// Initializes a new instance of the NoContentResult class.
        /// </summary>
        public NoContentResult(int? statusCode = default(int?))
        {
            StatusCode = statusCode;
        }

        [JsonProperty(PropertyName = "statusCode")]
        public int? StatusCode { get; private set; }

    }
}
