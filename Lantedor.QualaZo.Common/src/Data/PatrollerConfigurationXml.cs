/*
 * The patroller configuration stored in the database as binary XML: the patroller settings and the
 * policing settings, each with the GUID of its settings unit, and the name of the Security Center
 * server the patroller is paired with. The raw bytes are kept so they can be shown when the
 * configuration is not valid.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Lantedor.QualaZo.Common.Xml;

namespace Lantedor.QualaZo.Common.Data
{
    [XmlRoot("PatrollerConfiguration")]
    public class PatrollerConfigurationXml
    {
        public PatrollerConfigurationXml()
        {
            PatrollerSettings = new SystemConfigurationXml();
            PolicingSettings = new SystemConfigurationXml();
            ConfigurationBinary = new byte[0];
        }

        public Guid PatrollerSettingsGuid { get; set; }

        public SystemConfigurationXml PatrollerSettings { get; set; }

        public Guid PolicingSettingsGuid { get; set; }

        public SystemConfigurationXml PolicingSettings { get; set; }

        public string SecurityCenterServerName { get; set; }

        /// <summary>
        /// The binary XML this configuration was read from.
        /// </summary>
        [XmlIgnore]
        public byte[] ConfigurationBinary { get; private set; }

        /// <summary>
        /// Reads a configuration from its binary XML. No bytes give an empty configuration, whose
        /// patroller settings have a read count of zero.
        /// </summary>
        public static PatrollerConfigurationXml Deserialize(byte[] binary)
        {
            if (binary == null || binary.Length == 0)
            {
                return new PatrollerConfigurationXml();
            }

            using (var stream = new MemoryStream(binary))
            {
                var configuration = (PatrollerConfigurationXml)new XmlSerializer(typeof(PatrollerConfigurationXml)).Deserialize(stream);
                configuration.ConfigurationBinary = binary;
                return configuration;
            }
        }
    }
}
