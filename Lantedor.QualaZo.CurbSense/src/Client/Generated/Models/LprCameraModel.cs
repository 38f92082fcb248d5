/*
 * Describes one camera as TelemetryModel carries it in its lprCameras list, serialized under the
 * JSON names given by the attributes. Every field, the active flag included, is nullable and
 * starts null from the parameterless constructor.
 */
using Newtonsoft.Json;
using Microsoft.Rest;

namespace Lantedor.QualaZo.CurbSense.Client.Generated.Models
{
    public class LprCameraModel
    {
        /// <summary>
        /// Initializes a new instance of the LprCameraModel class.
        /// </summary>
        public LprCameraModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the LprCameraModel class.
        /// </summary>
        public LprCameraModel(string cameraId = default(string), bool? isActive = default(bool?), string name = default(string), string orientation = default(string))
        {
            CameraId = cameraId;
            IsActive = isActive;
            Name = name;
            Orientation = orientation;
        }

        [JsonProperty(PropertyName = "cameraId")]
        public string CameraId { get; set; }

        /// <summary>
        /// A bool?, so three states come through: true, false, or null when the JSON has no value
        /// for it.
        /// </summary>
        [JsonProperty(PropertyName = "isActive")]
        public bool? IsActive { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "orientation")]
        public string Orientation { get; set; }

    }
}
