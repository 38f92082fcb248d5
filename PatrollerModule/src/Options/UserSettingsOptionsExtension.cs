/*
 * The user-settings options of the Patroller options module: the map's initial position, whether
 * the map mode is on and the map rotates at start-up, how locations are shown, the volume and mute
 * at start-up and the text size; each kept in its own setting. The auto-selection of the active
 * permit, overtime and zone are shown as the Patroller keeps them. It also gives the licence, that is the installation type the settings give, whose
 * flags tell which features (CurbSense among them) the installation may use.
 */
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Common;
using Lantedor.QualaZo.Patroller.Core.Configuration;

namespace Lantedor.QualaZo.Patroller.Module.Options
{
    public sealed class UserSettingsOptionsExtension : SettingsOptionsExtension
    {
        [Settings("Mobile.Patroller.UserSettings.InitialGpsPosition", Comment = "Initial position on the map, as latitude,longitude.")]
        public static string SettingInitialGpsPosition = string.Empty;

        [Settings("Mobile.Patroller.UserSettings.IsMapMode", Comment = "Indicates whether or not the map mode is enabled, as preferred by the user.")]
        public static bool SettingIsMapMode = false;

        [Settings("Mobile.Patroller.UserSettings.IsMapRotatingAtStartup", Comment = "Indicates whether the map rotates as it gets updated on the screen, at startup.")]
        public static bool SettingIsMapRotatingAtStartup = false;

        [Settings("Mobile.Patroller.UserSettings.LocationDisplayType", Comment = "The last used location display type.")]
        public static LocationDisplayType SettingLocationDisplayType = LocationDisplayType.GeodecodedAddress;

        [Settings("Mobile.Patroller.UserSettings.VolumeAtStartup", Minimum = 0, Maximum = 100, Comment = "Volume of the Patroller's sounds at start-up, in percent.")]
        public static int SettingVolumeAtStartup = 100;

        [Settings("Mobile.Patroller.UserSettings.VolumeMuted", Comment = "Indicates whether the Patroller's sounds are muted at start-up.")]
        public static bool SettingVolumeMuted = false;

        public UserSettingsOptionsExtension()
            : base(OptionExtensionNames.UserSettings)
        {
            Add(OptionNames.UserSettings.InitialGpsPosition, "Mobile.Patroller.UserSettings.InitialGpsPosition",
                () => XmlSerializableCoordinate.Parse(SettingInitialGpsPosition), value => value.ToString());
            Add(OptionNames.UserSettings.IsMapMode, "Mobile.Patroller.UserSettings.IsMapMode", () => SettingIsMapMode);
            Add(OptionNames.UserSettings.IsMapRotatingAtStartup, "Mobile.Patroller.UserSettings.IsMapRotatingAtStartup", () => SettingIsMapRotatingAtStartup);
            Add(OptionNames.UserSettings.LocationDisplayType, "Mobile.Patroller.UserSettings.LocationDisplayType", () => SettingLocationDisplayType);
            Add(OptionNames.UserSettings.Volume, "Mobile.Patroller.UserSettings.VolumeAtStartup", () => SettingVolumeAtStartup);
            Add(OptionNames.UserSettings.VolumeMuted, "Mobile.Patroller.UserSettings.VolumeMuted", () => SettingVolumeMuted);
            Add(OptionNames.UserSettings.TextSize, "Mobile.Patroller.Display", () => SettingsManager.SettingFontSizeScaling);
            Add(OptionNames.UserSettings.AutoselectActivePermit, null, () => SettingsManager.SettingAutoSelectPermit);
            Add(OptionNames.UserSettings.AutoselectActiveOvertime, null, () => SettingsManager.SettingAutoSelectOvertime);
            Add(OptionNames.UserSettings.AutoselectActiveZone, null, () => SettingsManager.SettingAutoSelectZone);
        }

        /// <summary>
        /// Gets the licensed installation type.
        /// </summary>
        public PatrollerInstallationType License => SettingsManager.InstallationType;
    }
}
