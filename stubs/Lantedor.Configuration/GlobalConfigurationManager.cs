// Stand-in for the maker's Lantedor.Configuration settings reader: a typed section of the program's
// .config file, found as "<group>/<section type name>" (030 reads the crash-dump settings, group
// "GeneralSettings"). A section the file does not have comes back with its default values.
using System.Configuration;

namespace Lantedor.Configuration
{
    public static class GlobalConfigurationManager
    {
        public static T GetConfigurationSection<T>(string sectionGroupName) where T : ConfigurationSection, new()
        {
            return ConfigurationManager.GetSection(sectionGroupName + "/" + typeof(T).Name) as T ?? new T();
        }
    }
}

namespace Lantedor.Configuration.Settings.Sections
{
    /// <summary>Where crash dumps are written and whether they are zipped.</summary>
    public sealed class ErrorHandlingSection : ConfigurationSection
    {
        [ConfigurationProperty("location", DefaultValue = "")]
        public string Location
        {
            get { return (string)this["location"]; }
            set { this["location"] = value; }
        }

        [ConfigurationProperty("compressDump", DefaultValue = false)]
        public bool CompressDump
        {
            get { return (bool)this["compressDump"]; }
            set { this["compressDump"] = value; }
        }
    }
}
