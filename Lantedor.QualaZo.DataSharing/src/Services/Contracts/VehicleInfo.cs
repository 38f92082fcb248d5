/*
 * Serializes a full vehicle read into one DTO and rebuilds a Vehicle from it. The read covers the
 * plate, timestamps, attributes, user, unit state, address, location and images. VehicleConverter
 * turns this DTO into the JSON Metadata of a ReadEvent, and nested parts go through their own
 * contract classes. The producing unit has no member of its own: it travels in the hide_SourceUnit
 * attribute, which BuildFromVehicle adds when absent and ToVehicle reads back to set the vehicle's
 * Unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.LifeCycle;
using Newtonsoft.Json;

namespace Lantedor.QualaZo.DataSharing.Services.Contracts
{
    /// <summary>
    /// Vehicle information DTO.
    /// </summary>
    [DataContract(Namespace = "QualaZo")]
    internal sealed class VehicleInfo
    {
        #region Properties

        [DataMember(IsRequired = true)]
        public AddressInfo Address { get; set; }

        [DataMember(IsRequired = true)]
        public List<RecordAttribute> AnalyticsInfo { get; set; }

        [DataMember(IsRequired = true)]
        public List<RecordAttribute> Attributes { get; set; }

        [DataMember(IsRequired = true)]
        public CameraImageInfo ContextImage { get; set; }

        [DataMember(IsRequired = true)]
        public LocationInfo Location { get; set; }

        [DataMember(IsRequired = true)]
        public CameraImageInfo LprImage { get; set; }

        [DataMember(IsRequired = true)]
        public string PlateNumber { get; set; }

        [DataMember(IsRequired = true)]
        public int ReadSourceType { get; set; }

        [DataMember(IsRequired = true)]
        public int ReadType { get; set; }

        [DataMember(IsRequired = true)]
        public DateTime TimestampUtc { get; set; }

        [DataMember(IsRequired = true)]
        public List<CameraImageInfo> TireImages { get; set; }

        [DataMember(IsRequired = true)]
        public UnitStateInfo UnitState { get; set; }

        [DataMember(IsRequired = true)]
        public UserInfo User { get; set; }

        /// <summary>
        /// Gets or sets the read identifier.
        /// </summary>
        [DataMember(IsRequired = true)]
        public Guid VehicleId { get; set; }

        [DataMember(IsRequired = true)]
        public byte[] Watermark { get; set; }

        [DataMember(IsRequired = true)]
        public Guid OldVehicleId { get; set; }

        #endregion

        /// <summary>
        /// The three lists start empty, so an instance created with new never exposes a null list.
        /// </summary>
        public VehicleInfo()
        {
            Attributes = new List<RecordAttribute>();
            AnalyticsInfo = new List<RecordAttribute>();
            TireImages = new List<CameraImageInfo>();
        }

        #region Public methods

        /// <summary>
        /// Converts a Vehicle object to this class.
        /// </summary>
        /// <param name="vehicle">The vehicle object.</param>
        public static VehicleInfo BuildFromVehicle(Vehicle vehicle)
        {
            Guard.ArgumentNotNull(vehicle, nameof(vehicle));

            // The source unit is recorded only when the read has none yet, so a read that was
            // already shared keeps its first unit. This runs before the attribute list is copied
            // below, and it also adds the attribute to the caller's vehicle.
            if (!vehicle.IsAttributeKeyPresent("hide_SourceUnit"))
            {
                vehicle.AddOrReplaceAttribute(new RecordAttribute("hide_SourceUnit", JsonConvert.SerializeObject(UnitInfo.BuildFromUnit(vehicle.Unit))));
            }

            // The timestamp goes to UTC, and a null OldVehicleId becomes Guid.Empty. Only
            // OverviewOrTireImage is put in TireImages, as a one-element list that holds a
            // placeholder when that image is null.
            return new VehicleInfo
            {
                VehicleId = vehicle.VehicleId,
                TimestampUtc = vehicle.TimeStamp.ToUniversalTime(),
                ReadSourceType = (int)vehicle.ReadSource,
                PlateNumber = vehicle.PlateNumber,
                ReadType = (int)vehicle.ReadType,
                Watermark = vehicle.Watermark,
                Attributes = vehicle.Attributes.GetAttributes(),
                AnalyticsInfo = vehicle.AnalyticsInfoAttributes.GetAttributes(),
                User = UserInfo.BuildFromUser(vehicle.User),
                Location = LocationInfo.BuildFromPoint2D(vehicle.Location),
                UnitState = UnitStateInfo.BuildFromUnitState(vehicle.UnitState),
                Address = AddressInfo.BuildFromAddress(vehicle.Address),
                LprImage = CameraImageInfo.BuildFromCameraImage(vehicle.LprImage),
                ContextImage = CameraImageInfo.BuildFromCameraImage(vehicle.ContextImage),
                OldVehicleId = vehicle.OldVehicleId.GetValueOrDefault(),
                TireImages = new List<CameraImageInfo>
                {
                    CameraImageInfo.BuildFromCameraImage(vehicle.OverviewOrTireImage)
                }
            };
        }

        /// <summary>
        /// Converts this class to a Vehicle object.
        /// </summary>
        /// <returns></returns>
        public Vehicle ToVehicle()
        {
            var timestampLocal = TimestampUtc.ToLocalSQLCompatible();
            Unit unit = null;

            // Without the hide_SourceUnit attribute the vehicle is built with a null unit. With
            // it, the unit is deserialized from that attribute's JSON value.
            var unitAttribute = Attributes.FirstOrDefault(attr => attr.Key == "hide_SourceUnit");
            if (unitAttribute != null)
            {
                unit = JsonConvert.DeserializeObject<UnitInfo>(unitAttribute.Value).ToUnit();
            }

            // Location uses ?. because a missing location is sent as no LocationInfo. The two
            // images, the address and the unit state always come back as objects, as placeholders
            // if they were null when sent. OldVehicleId comes back as Guid.Empty rather than null.
            var result = new Vehicle(timestampLocal, unit, User.ToUser(), (ReadSourceType)ReadSourceType, PlateNumber, UnitState.ToUnitState())
            {
                VehicleId = VehicleId,
                Address = Address.ToAddress(),
                AnalyticsInfoAttributes = new RecordAttributeList(AnalyticsInfo),
                ContextImage = ContextImage.ToCameraImage(),
                LprImage = LprImage.ToCameraImage(),
                Location = Location?.ToPoint2D(),
                OldVehicleId = OldVehicleId,
                ReadType = (ReadType)ReadType,
                Watermark = Watermark
            };

            // Attributes are added after the object is built, and the list still includes
            // hide_SourceUnit.
            result.AddAttributes(Attributes);
            return result;
        }

        #endregion
    }
}
