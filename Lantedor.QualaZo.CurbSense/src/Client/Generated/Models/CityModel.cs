using Newtonsoft.Json;
using Microsoft.Rest;

namespace Lantedor.QualaZo.CurbSense.Client.Generated.Models
{
    /// <summary>
    /// A city available to the tenant. Id is nullable, so check it before passing it to the
    /// city-scoped calls, which need a long.
    /// </summary>
    public class CityModel
    {
        /// <summary>
        /// Initializes a new instance of the CityModel class.
        /// </summary>
        public CityModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the CityModel class.
        /// </summary>
        public CityModel(string color = default(string), long? id = default(long?), string name = default(string))
        {
            Color = color;
            Id = id;
            Name = name;
        }

        [JsonProperty(PropertyName = "color")]
        public string Color { get; set; }

        [JsonProperty(PropertyName = "id")]
        public long? Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

    }
}
