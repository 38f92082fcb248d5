using System.Collections.Generic;
using System.Xml.Serialization;

namespace QualaZo.Common.Settings
{
    /// <summary>
    /// Contents of the interop XML file: the assemblies whose settings are loaded at startup,
    /// in file order, each one enabled or not.
    /// </summary>
    [XmlRoot("PluginConfiguration")]
    public class PluginConfiguration
    {
        /// <summary>
        /// The listed assemblies.
        /// </summary>
        [XmlArray("Assemblies")]
        [XmlArrayItem("Assembly")]
        public List<PluginAssembly> Assemblies { get; set; } = new List<PluginAssembly>();
    }

    /// <summary>
    /// One assembly of the interop XML file.
    /// </summary>
    public class PluginAssembly
    {
        /// <summary>
        /// File name or path of the assembly.
        /// </summary>
        [XmlAttribute("AssemblyName")]
        public string AssemblyName { get; set; }

        /// <summary>
        /// Only enabled assemblies are loaded.
        /// </summary>
        [XmlAttribute("Enabled")]
        public bool Enabled { get; set; }
    }
}
