using Newtonsoft.Json;
using Microsoft.Rest;

namespace Lantedor.QualaZo.CurbSense.Client.Generated.Models
{
    /// <summary>
    /// Quality and resolution come from the server unvalidated. Resolution is a string, not the
    /// ImageResolution enum.
    /// </summary>
    public class ImageSettingsModel
    {
        /// <summary>
        /// Initializes a new instance of the ImageSettingsModel class.
        /// </summary>
        public ImageSettingsModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ImageSettingsModel class.
        /// </summary>
        public ImageSettingsModel(int? quality = default(int?), string resolution = default(string))
        {
            Quality = quality;
            Resolution = resolution;
        }

        [JsonProperty(PropertyName = "quality")]
        public int? Quality { get; set; }

        [JsonProperty(PropertyName = "resolution")]
        public string Resolution { get; set; }

    }
}
