/*
 * Carries one read, the body that PostRead sends for a tenant, city and unit, serialized with the
 * JSON names in the attributes. It bundles the camera identity and orientation, the plate number
 * and state, a nested LocationModel, a timestamp and the unit, plus free-form key/value strings in
 * Analytics. Every member is nullable. The parameterless constructor leaves all of them null,
 * while the full constructor assigns each argument as given.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Microsoft.Rest;

namespace Lantedor.QualaZo.CurbSense.Client.Generated.Models
{
    public class ReadModel
    {
        /// <summary>
        /// Initializes a new instance of the ReadModel class.
        /// </summary>
        public ReadModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ReadModel class.
        /// </summary>
        public ReadModel(System.Collections.Generic.IList<AnalyticModel> analytics = default(System.Collections.Generic.IList<AnalyticModel>), string cameraId = default(string), string cameraName = default(string), string cameraOrientation = default(string), string licensePlateNumber = default(string), string licensePlateState = default(string), LocationModel location = default(LocationModel), System.Guid? readId = default(System.Guid?), System.DateTimeOffset? timestamp = default(System.DateTimeOffset?), string unitId = default(string), string unitName = default(string))
        {
            // The list is stored by reference, not copied, so later changes to the caller's list
            // show up when this object is serialized.
            Analytics = analytics;
            CameraId = cameraId;
            CameraName = cameraName;
            CameraOrientation = cameraOrientation;
            LicensePlateNumber = licensePlateNumber;
            LicensePlateState = licensePlateState;
            Location = location;
            ReadId = readId;
            Timestamp = timestamp;
            UnitId = unitId;
            UnitName = unitName;
        }

        [JsonProperty(PropertyName = "analytics")]
        public System.Collections.Generic.IList<AnalyticModel> Analytics { get; set; }

        [JsonProperty(PropertyName = "cameraId")]
        public string CameraId { get; set; }

        [JsonProperty(PropertyName = "cameraName")]
        public string CameraName { get; set; }

        [JsonProperty(PropertyName = "cameraOrientation")]
        public string CameraOrientation { get; set; }

        [JsonProperty(PropertyName = "licensePlateNumber")]
        public string LicensePlateNumber { get; set; }

        [JsonProperty(PropertyName = "licensePlateState")]
        public string LicensePlateState { get; set; }

        [JsonProperty(PropertyName = "location")]
        public LocationModel Location { get; set; }

        /// <summary>
        /// A Guid? of the same type as the readId that UploadImage and CompleteImagesUpload take,
        /// and that HitModel carries.
        /// </summary>
        [JsonProperty(PropertyName = "readId")]
        public System.Guid? ReadId { get; set; }

        /// <summary>
        /// DateTimeOffset keeps the offset from UTC, so a read at 14:00 +02:00 stays distinct from
        /// one at 14:00 UTC.
        /// </summary>
        [JsonProperty(PropertyName = "timestamp")]
        public System.DateTimeOffset? Timestamp { get; set; }

        [JsonProperty(PropertyName = "unitId")]
        public string UnitId { get; set; }

        [JsonProperty(PropertyName = "unitName")]
        public string UnitName { get; set; }

    }
}
