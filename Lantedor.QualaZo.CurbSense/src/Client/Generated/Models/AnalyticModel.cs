using Newtonsoft.Json;
using Microsoft.Rest;

namespace Lantedor.QualaZo.CurbSense.Client.Generated.Models
{
    /// <summary>
    /// One key/value pair in a read's analytics list. Both are free strings and may be null.
    /// </summary>
    public class AnalyticModel
    {
        /// <summary>
        /// Initializes a new instance of the AnalyticModel class.
        /// </summary>
        public AnalyticModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the AnalyticModel class.
        /// </summary>
        public AnalyticModel(string key = default(string), string value = default(string))
        {
            Key = key;
            Value = value;
        }

        [JsonProperty(PropertyName = "key")]
        public string Key { get; set; }

        [JsonProperty(PropertyName = "value")]
        public string Value { get; set; }

    }
}
