using System;
using System.IO;
using System.Xml.Serialization;

namespace Lantedor.Mapping.Engine.GreatMaps
{
    /// <summary>
    /// Engine options saved by the host as bytes: an XML document with the local tile cache file
    /// and whether tiles come only from it.
    /// </summary>
    [Serializable]
    [XmlRoot("GreatMapOptions")]
    public class GreatMapOptions
    {
        /// <summary>
        /// GMDB tile cache file to import.
        /// </summary>
        public string LocalCacheFile { get; set; }

        /// <summary>
        /// True to read tiles from the local cache only.
        /// </summary>
        public bool LocalCaching { get; set; }

        /// <summary>
        /// Replaces the options with those in the data.
        /// </summary>
        public void LoadOptions(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return;
            }

            using (var stream = new MemoryStream(data))
            {
                var loaded = (GreatMapOptions)new XmlSerializer(typeof(GreatMapOptions)).Deserialize(stream);
                LocalCacheFile = loaded.LocalCacheFile;
                LocalCaching = loaded.LocalCaching;
            }
        }
    }
}
