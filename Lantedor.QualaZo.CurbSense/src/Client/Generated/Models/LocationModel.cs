/*
 * Describes where something is, as an address, a street and a cross street, plus a nested
 * GpsCoordinatesModel. ReadModel and TelemetryModel each embed one under the JSON name location.
 * Every property may be null, and the parameterless constructor leaves all of them null.
 */
using Newtonsoft.Json;
using Microsoft.Rest;

namespace Lantedor.QualaZo.CurbSense.Client.Generated.Models
{
    public class LocationModel
    {
        /// <summary>
        /// Initializes a new instance of the LocationModel class.
        /// </summary>
        public LocationModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the LocationModel class.
        /// </summary>
        public LocationModel(string address = default(string), string crossStreetName = default(string), GpsCoordinatesModel gpsCoordinates = default(GpsCoordinatesModel), string streetName = default(string))
        {
            Address = address;
            CrossStreetName = crossStreetName;
            GpsCoordinates = gpsCoordinates;
            StreetName = streetName;
        }

        [JsonProperty(PropertyName = "address")]
        public string Address { get; set; }

        [JsonProperty(PropertyName = "crossStreetName")]
        public string CrossStreetName { get; set; }

        /// <summary>
        /// Stored by reference. A null here means no coordinates at all, while the nullable
        /// latitude and longitude inside GpsCoordinatesModel can each be missing on its own.
        /// </summary>
        [JsonProperty(PropertyName = "gpsCoordinates")]
        public GpsCoordinatesModel GpsCoordinates { get; set; }

        [JsonProperty(PropertyName = "streetName")]
        public string StreetName { get; set; }

    }
}
