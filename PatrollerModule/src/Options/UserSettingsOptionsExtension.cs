/*
 * The user-settings options of the Patroller options module: the map's initial position, whether
 * the map mode is on and the map rotates at start-up, and how locations are shown; each kept in its
 * own setting. It also gives the licence, that is the installation type the settings give, whose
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

        public UserSettingsOptionsExtension()
            : base(OptionExtensionNames.UserSettings)
        {
            Add(OptionNames.UserSettings.InitialGpsPosition, "Mobile.Patroller.UserSettings.InitialGpsPosition",
                () => XmlSerializableCoordinate.Parse(SettingInitialGpsPosition), value => value.ToString());
            Add(OptionNames.UserSettings.IsMapMode, "Mobile.Patroller.UserSettings.IsMapMode", () => SettingIsMapMode);
            Add(OptionNames.UserSettings.IsMapRotatingAtStartup, "Mobile.Patroller.UserSettings.IsMapRotatingAtStartup", () => SettingIsMapRotatingAtStartup);
            Add(OptionNames.UserSettings.LocationDisplayType, "Mobile.Patroller.UserSettings.LocationDisplayType", () => SettingLocationDisplayType);
        }

        /// <summary>
        /// Gets the licensed installation type.
        /// </summary>
        public PatrollerInstallationType License => SettingsManager.InstallationType;
    }
}
