using System.IO;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.Serialization;

namespace Lantedor.QualaZo.Common.Services.Generated.LpmServicesHelpers
{
    /// <summary>
    /// Helpers class for Platform owned code PrivacyDataSettings that extend PrivacyDataSettings from generated proxy: generated PrivacyDataSettings.cs
    /// </summary>
    public static class PrivacyDataSettingsHelper
    {
        /// <summary>
        /// Returns if any of the privacy data is enabled or not
        /// </summary>
        public static bool IsDataPrivacyEnabled(this PrivacyDataSettings privacyDataSettings)
        {
            // True if at least one of the four privacy flags is set.
            return privacyDataSettings.LicensePlateImage || privacyDataSettings.ContextImage || privacyDataSettings.TireImage || privacyDataSettings.LicensePlateNumber;
        }

        /// <summary>
        /// Sets all data privacy flags to the enabled param.
        /// </summary>
        public static void SetAllData(this PrivacyDataSettings privacyDataSettings, bool enabled)
        {
            // Sets all four flags together; a new flag would need adding here and in
            // IsDataPrivacyEnabled.
            privacyDataSettings.LicensePlateImage = enabled;
            privacyDataSettings.ContextImage = enabled;
            privacyDataSettings.TireImage = enabled;
            privacyDataSettings.LicensePlateNumber = enabled;
        }

        public static void Deserialize(this PrivacyDataSettings privacyDataSettings, BinaryReader stream)
        {
            // The four booleans are read in the same fixed order Serialize writes them; no count
            // or version guards them.
            privacyDataSettings.LicensePlateImage = stream.DeserializeBoolean();
            privacyDataSettings.ContextImage = stream.DeserializeBoolean();
            privacyDataSettings.TireImage = stream.DeserializeBoolean();
            privacyDataSettings.LicensePlateNumber = stream.DeserializeBoolean();
        }

        public static void Serialize(this PrivacyDataSettings privacyDataSettings, BinaryWriter stream)
        {
            stream.SerializeBoolean(privacyDataSettings.LicensePlateImage);
            stream.SerializeBoolean(privacyDataSettings.ContextImage);
            stream.SerializeBoolean(privacyDataSettings.TireImage);
            stream.SerializeBoolean(privacyDataSettings.LicensePlateNumber);
        }

        /// <summary>
        /// Gives the privacy settings held by a configuration, to be read or copied with Clone.
        /// </summary>
        public static PrivacyDataSettings Get(this PrivacyDataSettings privacyDataSettings)
        {
            return privacyDataSettings;
        }

        /// <summary>
        /// Copies the four privacy flags into a new instance.
        /// </summary>
        public static object Clone(this PrivacyDataSettings privacyDataSettings)
        {
            return new PrivacyDataSettings
            {
                LicensePlateImage = privacyDataSettings.LicensePlateImage,
                ContextImage = privacyDataSettings.ContextImage,
                TireImage = privacyDataSettings.TireImage,
                LicensePlateNumber = privacyDataSettings.LicensePlateNumber
            };
        }
    }
}
