using Newtonsoft.Json;
using Microsoft.Rest;

namespace Lantedor.QualaZo.CurbSense.Client.Generated.Models
{
    /// <summary>
    /// Both coordinates are nullable and are sent as null when not set; no range is checked here.
    /// </summary>
    public class GpsCoordinatesModel
    {
        /// <summary>
        /// Initializes a new instance of the GpsCoordinatesModel class.
        /// </summary>
        public GpsCoordinatesModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the GpsCoordinatesModel class.
        /// </summary>
        public GpsCoordinatesModel(double? latitude = default(double?), double? longitude = default(double?))
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        [JsonProperty(PropertyName = "latitude")]
        public double? Latitude { get; set; }

        [JsonProperty(PropertyName = "longitude")]
        public double? Longitude { get; set; }

    }
}
