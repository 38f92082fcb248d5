/*
 * The positioning options of the Patroller options module: the mapping type (shown only: the
 * licence's map support sets it), the vehicle route and parking lot overlays, and the map engine's
 * own options (bytes the engine saves, kept in a setting as Base64 text).
 */
using System;
using Lantedor.Mapping.Interface;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core.Configuration;

namespace Lantedor.QualaZo.Patroller.Module.Options
{
    public sealed class PositioningOptionsExtension : SettingsOptionsExtension
    {
        [Settings("Mobile.Patroller.Positioning.IsVehicleRouteVisible", Comment = "Indicates if the car path is displayed on the map.")]
        public static bool SettingIsVehicleRouteVisible = true;

        [Settings("Mobile.Patroller.Positioning.PatrollerMapEngineOptions", Comment = "Internal user-specific options of the map engine (Base64).", Invisible = true)]
        public static string SettingPatrollerMapEngineOptions = string.Empty;

        public PositioningOptionsExtension()
            : base(OptionExtensionNames.Positioning)
        {
            Add(OptionNames.Positioning.MappingType, null, () => (MappingType)Enum.Parse(typeof(MappingType), SettingsManager.SettingMappingMethod.ToString()));
            Add(OptionNames.Positioning.IsVehicleRouteVisible, "Mobile.Patroller.Positioning.IsVehicleRouteVisible", () => SettingIsVehicleRouteVisible);
            Add(OptionNames.Positioning.DisplayParkingLotOverlay, "Mobile.Patroller.UserInterface.DisplayParkingLotOverlay", () => SettingsManager.SettingDisplayParkingLotOverlay);
            Add(OptionNames.Positioning.PatrollerMapEngineOptions, "Mobile.Patroller.Positioning.PatrollerMapEngineOptions",
                () => string.IsNullOrEmpty(SettingPatrollerMapEngineOptions) ? null : Convert.FromBase64String(SettingPatrollerMapEngineOptions),
                value => value == null ? string.Empty : Convert.ToBase64String((byte[])value));
        }
    }
}
