/*
 * Carries an error payload in the body of the PostRead, UploadImage and PushTelemetry gateway
 * responses, with JSON names set by the JsonProperty attributes. The parameterless constructor
 * leaves every property null, and the other one sets all four at once.
 */
using Newtonsoft.Json;
using Microsoft.Rest;

namespace Lantedor.QualaZo.CurbSense.Client.Generated.Models
{
    public class ErrorModel
    {
        /// <summary>
        /// Initializes a new instance of the ErrorModel class.
        /// </summary>
        public ErrorModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ErrorModel class.
        /// </summary>
        public ErrorModel(object data = default(object), string description = default(string), object innerException = default(object), string statusCode = default(string))
        {
            Data = data;
            Description = description;
            InnerException = innerException;
            StatusCode = statusCode;
        }

        /// <summary>
        /// Data and InnerException are typed as object, so Newtonsoft.Json fills them with whatever
        /// JSON token arrives, such as a JObject for an object, rather than a fixed shape.
        /// </summary>
        [JsonProperty(PropertyName = "data")]
        public object Data { get; set; }

        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "innerException")]
        public object InnerException { get; set; }

        [JsonProperty(PropertyName = "statusCode")]
        public string StatusCode { get; set; }

    }
}
