/*
 * Holds one upgrade instruction as public string fields plus an application type, each tagged with
 * a Settings attribute that names the key it is stored under. Value equality runs through a single
 * chain: Equals(object) checks the type and unboxes, the typed Equals calls ==, and == compares
 * the application type and the nine string fields one by one, with != as its negation.
 * GetHashCode combines six of those strings, so instances that == treats as equal always hash
 * alike. The only shared state is the static Empty, which is never assigned and so is the default
 * value with every string null.
 */
using Lantedor.QualaZo.Common;

namespace QualaZo.Settings.UpdateTool
{
    /// <summary>
    /// The SettingsToUpdate struct is used by the UpdateTool to write update settings in the
    /// Config that it will read.
    /// </summary>
    internal struct SettingsToUpdate
    {
        #region Variables

        /// <summary>
        /// An empty SettingsToUpdate.
        /// </summary>
        public static SettingsToUpdate Empty;

        /// <summary>
        /// Application type that needs to be updated.
        /// </summary>
        [Settings("Application")]
        public ApplicationType SettingApplication;

        /// <summary>
        /// Name of the old configuration file name.
        /// </summary>
        [Settings("OldConfigFileName", 
            Comment = "Let it empty if the default value nor the config filename haven't changed .")]
        public string SettingOldConfigFileName;

        /// <summary>
        /// Name of the new configuration file name.
        /// </summary>
        [Settings("NewConfigFileName", 
            Comment = "Let it empty if the config file name hasn't changed.")]
        public string SettingNewConfigFileName;

        /// <summary>
        /// Path where find the old configuration file.
        /// </summary>
        [Settings("OldPath")]
        public string SettingOldPath;

        /// <summary>
        /// Path where find the new configuration file.
        /// </summary>
        [Settings("NewPath", Comment = "Let it empty if the path hasn't changed. In that case, only the default value should have changed")]
        public string SettingNewPath;

        /// <summary>
        /// Old default value defined in the configuration file before the update. 
        /// If OldDefaultValue or NewDefaultValue is left empty, means the value 'string.Empty'.
        /// </summary>
        [Settings("OldDefaultValue", 
            Comment = "Fill this field only if the default value has changed between the two versions. " +
                "If OldDefaultValue or NewDefaultValue is left empty, means the value 'string.Empty'.")]
        public string SettingOldDefaultValue;

        /// <summary>
        /// New default value defined in the configuration file after the update. 
        /// If OldDefaultValue or NewDefaultValue is left empty, means the value 'string.Empty'.
        /// </summary>
        [Settings("NewDefaultValue", 
            Comment = "Fill this field only if the default value has changed between the two versions. " +
                "If OldDefaultValue or NewDefaultValue is left empty, means the value 'string.Empty'.")]
        public string SettingNewDefaultValue;

        /// <summary>
        /// The configuration value of a specific setting.
        /// </summary>
        [Settings("Value", Comment = "Value to set for a specific configuration.")]
        public string SettingSpecificConfigurationValue;

        /// <summary>
        /// The configuration file that defines a specific setting.
        /// </summary>
        [Settings("ConfigFileName", Comment = "Name of a specific setting to set.")]
        public string SettingSpecificConfigurationFileName;

        /// <summary>
        /// The configuration path of a specific setting
        /// </summary>
        [Settings("Path", Comment = "Path of a specific setting to set.")]
        public string SettingSpecificConfigurationPath;
        #endregion

        #region Public methods

        /// <summary>
        /// Determines whether the specified SettingsToUpdate instances are considered equal.
        /// </summary>
        /// <param name="pSettingsToUpdate">The SettingsToUpdate to compare with the current SettingsToUpdate.</param>
        /// <returns>true if the specified SettingsToUpdate instances are equal; otherwise, false.</returns>
        public override bool Equals(object pSettingsToUpdate)
        {
            // A null argument or an object of any other type fails the is test and yields false,
            // so only a boxed SettingsToUpdate reaches the unboxing cast below.
            if (!(pSettingsToUpdate is SettingsToUpdate))
                return false;
            // The cast unboxes a copy and forwards it to the typed overload, so both Equals
            // methods end in the one comparison written in ==.
            return Equals((SettingsToUpdate)pSettingsToUpdate);
        }

        /// <summary>
        /// Determines whether the specified SettingsToUpdate instances are considered equal.
        /// </summary>
        /// <param name="pSettingsToUpdate">The SettingsToUpdate to compare with the current SettingsToUpdate.</param>
        /// <returns>true if the specified SettingsToUpdate instances are equal; otherwise, false.</returns>
        public bool Equals(SettingsToUpdate pSettingsToUpdate)
        {
            // Delegating to the operator keeps Equals, == and != from ever disagreeing about two
            // instances.
            return this == pSettingsToUpdate;
        }

        /// <summary>
        /// Determines if all field of the first SettingsToUpdate is the same than the second SettingsToUpdate, 
        /// returned result as a boolean.
        /// </summary>
        /// <param name="pSettingsToUpdate1">The first SettingsToUpdate.</param>
        /// <param name="pSettingsToUpdate2">The second SettingsToUpdate.</param>
        /// <returns>True if all field of the first SettingsToUpdate is the same than the second 
        /// SettingsToUpdate.</returns>
        public static bool operator ==(SettingsToUpdate pSettingsToUpdate1, SettingsToUpdate pSettingsToUpdate2)
        {
            // Each string is compared with the string != operator, which checks ordinal value
            // equality, and null and empty count as different. An instance with SettingOldPath
            // null therefore differs from one where it is "". SettingApplication is compared too,
            // so two instances for different application types are never equal.
            if (pSettingsToUpdate1.SettingApplication != pSettingsToUpdate2.SettingApplication)
            {
                return false;
            }
            if (pSettingsToUpdate1.SettingOldConfigFileName != pSettingsToUpdate2.SettingOldConfigFileName)
            {
                // The first mismatch returns at once, so the order of the checks changes only how
                // soon a difference is found, never the result.
                return false;
            }
            if (pSettingsToUpdate1.SettingNewConfigFileName != pSettingsToUpdate2.SettingNewConfigFileName)
            {
                return false;
            }
            if (pSettingsToUpdate1.SettingOldPath != pSettingsToUpdate2.SettingOldPath)
            {
                return false;
            }
            if (pSettingsToUpdate1.SettingNewPath != pSettingsToUpdate2.SettingNewPath)
            {
                return false;
            }
            if (pSettingsToUpdate1.SettingOldDefaultValue != pSettingsToUpdate2.SettingOldDefaultValue)
            {
                return false;
            }
            if (pSettingsToUpdate1.SettingNewDefaultValue != pSettingsToUpdate2.SettingNewDefaultValue)
            {
                return false;
            }
            // These three specific-configuration fields are compared here but are left out of
            // GetHashCode. That stays consistent, because equal instances still produce the same
            // hash.
            if (pSettingsToUpdate1.SettingSpecificConfigurationFileName != pSettingsToUpdate2.SettingSpecificConfigurationFileName)
            {
                return false;
            }
            if (pSettingsToUpdate1.SettingSpecificConfigurationValue != pSettingsToUpdate2.SettingSpecificConfigurationValue)
            {
                return false;
            }
            if (pSettingsToUpdate1.SettingSpecificConfigurationPath != pSettingsToUpdate2.SettingSpecificConfigurationPath)
            {
                return false;
            }
            // This line is reached only when the application types and all nine strings match
            // exactly, including null against null.
            return true;
        }

        /// <summary>
        /// Determines if any field of the first SettingsToUpdate is different than the second SettingsToUpdate, 
        /// returned result as a boolean.
        /// </summary>
        /// <param name="pSettingsToUpdate1">The first SettingsToUpdate.</param>
        /// <param name="pSettingsToUpdate2">The second SettingsToUpdate.</param>
        /// <returns>True if any field of the first SettingsToUpdate is different than the second 
        /// SettingsToUpdate.</returns>
        public static bool operator !=(SettingsToUpdate pSettingsToUpdate1, SettingsToUpdate pSettingsToUpdate2)
        {
            // Being the exact negation of ==, this operator stays in step with it for every pair
            // of instances.
            return !(pSettingsToUpdate1 == pSettingsToUpdate2);
        }

        /// <summary>
        /// Returns a hash code for the SettingsToUpdate.
        /// </summary>
        /// <returns>A 32-bit signed integer that is the hash code for the SettingsToUpdate.</returns>
        public override int GetHashCode()
        {
            // Null fields hash as empty strings, so a null field and an empty one hash alike even
            // though == tells them apart, which is allowed since only equal instances must share a
            // hash. The values are combined with XOR, so identical strings in two fields cancel.
            // For Empty, all six terms are the hash of "", an even count, so the result is 0. With
            // SettingOldPath and SettingNewPath both "A" and the rest null, the two "A" terms
            // cancel and the four empty terms cancel, again giving 0.
            return (SettingOldConfigFileName ?? string.Empty).GetHashCode() ^ (SettingNewConfigFileName ?? string.Empty).GetHashCode()
                ^ (SettingOldPath ?? string.Empty).GetHashCode() ^ (SettingNewPath ?? string.Empty).GetHashCode()
                ^ (SettingOldDefaultValue ?? string.Empty).GetHashCode() ^ (SettingNewDefaultValue ?? string.Empty).GetHashCode();
        }

        #endregion
    }

}
