/*
 * Carries a timestamped status report that PushTelemetry sends for a tenant, city and unit: the
 * unit's identity, its location, a global read switch and the list of cameras. It shares
 * LocationModel and the unit and timestamp fields with ReadModel. Every property is nullable and
 * is left null by the parameterless constructor.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Microsoft.Rest;

namespace Lantedor.QualaZo.CurbSense.Client.Generated.Models
{
    public class TelemetryModel
    {
        /// <summary>
        /// Initializes a new instance of the TelemetryModel class.
        /// </summary>
        public TelemetryModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the TelemetryModel class.
        /// </summary>
        public TelemetryModel(bool? isGlobalReadSwitchActive = default(bool?), LocationModel location = default(LocationModel), System.Collections.Generic.IList<LprCameraModel> lprCameras = default(System.Collections.Generic.IList<LprCameraModel>), System.DateTimeOffset? timestamp = default(System.DateTimeOffset?), string unitId = default(string), string unitName = default(string))
        {
            IsGlobalReadSwitchActive = isGlobalReadSwitchActive;
            Location = location;
            // The list is kept by reference, so the caller's later edits still appear when this
            // object is serialized.
            LprCameras = lprCameras;
            Timestamp = timestamp;
            UnitId = unitId;
            UnitName = unitName;
        }

        /// <summary>
        /// A bool?, so an absent value stays null rather than reading as false.
        /// </summary>
        [JsonProperty(PropertyName = "isGlobalReadSwitchActive")]
        public bool? IsGlobalReadSwitchActive { get; set; }

        [JsonProperty(PropertyName = "location")]
        public LocationModel Location { get; set; }

        [JsonProperty(PropertyName = "lprCameras")]
        public System.Collections.Generic.IList<LprCameraModel> LprCameras { get; set; }

        [JsonProperty(PropertyName = "timestamp")]
        public System.DateTimeOffset? Timestamp { get; set; }

        [JsonProperty(PropertyName = "unitId")]
        public string UnitId { get; set; }

        [JsonProperty(PropertyName = "unitName")]
        public string UnitName { get; set; }

    }
}
