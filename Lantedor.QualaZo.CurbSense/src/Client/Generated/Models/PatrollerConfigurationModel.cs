/*
 * Holds the configuration that GetPatrollerConfiguration returns for a tenant and city,
 * deserialized by Newtonsoft.Json using the attribute names. Image settings arrive as a nested
 * ImageSettingsModel with a nullable quality and a resolution string. The mode is a plain string,
 * and both timing values are int? with no unit conversion here.
 */
using Newtonsoft.Json;
using Microsoft.Rest;

namespace Lantedor.QualaZo.CurbSense.Client.Generated.Models
{
    public class PatrollerConfigurationModel
    {
        /// <summary>
        /// Initializes a new instance of the PatrollerConfigurationModel class.
        /// </summary>
        public PatrollerConfigurationModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the PatrollerConfigurationModel class.
        /// </summary>
        public PatrollerConfigurationModel(ImageSettingsModel imageSettings = default(ImageSettingsModel), string patrollerMode = default(string), int? telemetryFrequency = default(int?), int? timeToLiveOnEdgeInMinutes = default(int?))
        {
            ImageSettings = imageSettings;
            PatrollerMode = patrollerMode;
            TelemetryFrequency = telemetryFrequency;
            TimeToLiveOnEdgeInMinutes = timeToLiveOnEdgeInMinutes;
        }

        [JsonProperty(PropertyName = "imageSettings")]
        public ImageSettingsModel ImageSettings { get; set; }

        [JsonProperty(PropertyName = "patrollerMode")]
        public string PatrollerMode { get; set; }

        [JsonProperty(PropertyName = "telemetryFrequency")]
        public int? TelemetryFrequency { get; set; }

        /// <summary>
        /// Null when the response leaves it out, so callers need a fallback before they use it as a
        /// number.
        /// </summary>
        [JsonProperty(PropertyName = "timeToLiveOnEdgeInMinutes")]
        public int? TimeToLiveOnEdgeInMinutes { get; set; }

    }
}
