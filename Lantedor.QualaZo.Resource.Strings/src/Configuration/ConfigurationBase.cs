/*
 * The settings of the running program, read once from Configuration.xml in the program's folder
 * (an XML-serialized UiConfigurationBase or PatrollerConfiguration, told apart by xsi:type).
 * GetCurrentConfiguration gives null when the file is missing or unreadable; every caller then
 * keeps its own defaults.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace Lantedor.QualaZo.Resource.Strings.Configuration
{
    [XmlInclude(typeof(UiConfigurationBase))]
    [XmlInclude(typeof(PatrollerConfiguration))]
    public abstract class ConfigurationBase
    {
        public const string FileName = "Configuration.xml";

        private static readonly object s_lock = new object();
        private static bool s_loaded;
        private static ConfigurationBase s_currentConfiguration;

        public static ConfigurationBase GetCurrentConfiguration()
        {
            lock (s_lock)
            {
                if (!s_loaded)
                {
                    s_loaded = true;
                    s_currentConfiguration = Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName));
                }
                return s_currentConfiguration;
            }
        }

        private static ConfigurationBase Load(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    using (var stream = File.OpenRead(path))
                    {
                        return (ConfigurationBase)new XmlSerializer(typeof(ConfigurationBase)).Deserialize(stream);
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }
    }
}
