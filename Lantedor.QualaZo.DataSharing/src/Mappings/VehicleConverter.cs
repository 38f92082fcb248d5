/*
 * Turns a vehicle read into a ReadEvent whose Metadata is indented JSON of a VehicleInfo, and
 * rebuilds a Vehicle from that JSON. Both directions rely on the hide_SourceUnit attribute that
 * VehicleInfo writes, so a read that is passed on again keeps the unit that first produced it.
 */
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.DataSharing.Services;
using Lantedor.QualaZo.DataSharing.Services.Contracts;
using Newtonsoft.Json;

namespace Lantedor.QualaZo.DataSharing.Mappings
{
    /// <summary>
    /// Converts Vehicle into ReadEvents.
    /// </summary>
    internal static class VehicleConverter
    {
        /// <summary>
        /// Converts a vehicle into a Read Event.
        /// </summary>
        /// <param name="vehicle">The vehicle.</param>
        public static ReadEvent ToReadEvent(Vehicle vehicle)
        {
            Guard.ArgumentNotNull(vehicle, nameof(vehicle));

            // When the read already carries a source unit, the passed vehicle's Unit is
            // overwritten with that unit. PatrollerId then names the originating unit rather than
            // the current one.
            if (vehicle.IsAttributeKeyPresent("hide_SourceUnit"))
            {
                vehicle.Unit = JsonConvert.DeserializeObject<UnitInfo>(vehicle["hide_SourceUnit"]).ToUnit();
            }

            return new ReadEvent
            {
                PatrollerId = vehicle.Unit.UnitId,
                ReadId = vehicle.VehicleId,
                RuleId = RuleIdFactory.BuildRuleId(vehicle),
                TimestampUtc = vehicle.TimeStamp.ToUniversalTime(),
                Metadata = JsonConvert.SerializeObject(VehicleInfo.BuildFromVehicle(vehicle), Formatting.Indented)
            };
        }

        /// <summary>
        /// Converts a ReadEvent to a Vehicle instance.
        /// </summary>
        /// <param name="readEvent">The read event.</param>
        /// <returns></returns>
        public static Vehicle ToVehicle(ReadEvent readEvent)
        {
            Guard.ArgumentNotNull(readEvent, nameof(readEvent));

            var info = JsonConvert.DeserializeObject<VehicleInfo>(readEvent.Metadata);
            var vehicle = info.ToVehicle();
            // Received reads are tagged with a hide_shared attribute, and only its key is set
            // here.
            vehicle.AddOrReplaceAttribute(new RecordAttribute("hide_shared", string.Empty));
            return vehicle;
        }
    }
}
