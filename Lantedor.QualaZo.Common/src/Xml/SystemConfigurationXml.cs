/*
 * Maps the system configuration XML to an object through XmlSerializer and back. The constructor
 * fills each settings section with a default, so a section absent from the XML keeps that default
 * after deserializing. Deserialize clears a static StringBuilder and hands SerializationHelper
 * three handlers: unknown attributes and elements each append one line naming the item, the owning
 * type and the line number, while other unknown nodes are ignored. Serialize writes the current
 * values to a UTF-8 string without namespace declarations.
 */
using Lantedor.QualaZo.Common.Services.Generated.LpmServicesHelpers;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.IO;
using Lantedor.LicensePlateManagement.Common.Xml;
using Lantedor.Serialization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Lantedor.QualaZo.Common.Xml
{
    /// <summary>
    /// Used to deserialize/serialize a system configuration file
    /// </summary>
    [XmlRoot("SystemConfiguration")]
    public class SystemConfigurationXml
    {
        /// <summary>
        /// Static and shared by every call; it holds only the messages from the latest Deserialize,
        /// because that method clears it first.
        /// </summary>
        private static readonly StringBuilder s_stringBuilder = new StringBuilder();

        public AcceptReasonsSettingsXml AcceptReasonsSettings { get; set; }

        /// <summary>
        /// Number of reads the patroller may keep available; copied to the configuration service at
        /// start-up.
        /// </summary>
        public int AvailableReadLimit { get; set; }

        /// <summary>
        /// Retention of dead entries, as the server gives it.
        /// </summary>
        public int DeadEntryRetention { get; set; }

        /// <summary>
        /// Name of the settings unit these settings come from.
        /// </summary>
        public string DisplayName { get; set; }

        [XmlArray]
        public List<string> EnforcedHitAttributes { get; set; }

        [XmlArray]
        public List<string> FailoverAddresses { get; set; }

        /// <summary>
        /// Retention of hits, as the server gives it.
        /// </summary>
        public int HitRetention { get; set; }

        public HotlistSettingsXml HotlistSettings { get; set; }

        public MapEngineSettingsXml MapEngineSettings { get; set; }

        public OvertimeSettingsXml OvertimeSettings { get; set; }

        [XmlArrayItem(ElementName = "PatrollerSpecificSettings")]
        public PatrollerSpecificSettingsCollectionXml PatrollerSpecificSettings { get; set; }

        public PermitSettingsXml PermitSettings { get; set; }

        public PrivacyDataSettings PrivacyDataSettings { get; set; }

        /// <summary>
        /// Read count of the stored settings. Start-up waits until it is above zero, which tells
        /// that the unit's settings have arrived.
        /// </summary>
        public int ReadCount { get; set; }

        /// <summary>
        /// Retention of reads, as the server gives it.
        /// </summary>
        public int ReadRetention { get; set; }

        /// <summary>
        /// Whether reads are kept only in real time (not saved).
        /// </summary>
        public bool RealTimeReadRetention { get; set; }

        public ReportSettingsXml ReportSettings { get; set; }

        public int RetryCountBeforeLockdown { get; set; }

        /// <summary>
        /// Whether hotlist matching runs on the server; follows HotlistSettings.IsServerSideMatching.
        /// </summary>
        public bool ServerSideMatchingEnabled { get; set; }

        public SystemConfigurationXml()
        {
            AcceptReasonsSettings = new AcceptReasonsSettingsXml();
            MapEngineSettings = new MapEngineSettingsXml();
            HotlistSettings = new HotlistSettingsXml();
            OvertimeSettings = new OvertimeSettingsXml();
            PermitSettings = new PermitSettingsXml();
            ReportSettings = new ReportSettingsXml();
            // FailoverAddresses is the only list not created here, so it stays null when the XML
            // has no FailoverAddresses element.
            EnforcedHitAttributes = new List<string>();
            // A configuration without a RetryCountBeforeLockdown element deserializes with 3,
            // because XmlSerializer overwrites only the values present in the XML.
            RetryCountBeforeLockdown = 3;
            PrivacyDataSettings = new PrivacyDataSettings();
            PatrollerSpecificSettings = new PatrollerSpecificSettingsCollectionXml();
        }

        private static void OnUnknownAttribute(object sender, XmlAttributeEventArgs e)
        {
            s_stringBuilder.AppendLine($"Unknown XML attribute '<{e.Attr.Name}>' for element '<{e.ObjectBeingDeserialized.GetType().Name}>' at line {e.LineNumber}.");
        }

        private static void OnUnknownElement(object sender, XmlElementEventArgs e)
        {
            s_stringBuilder.AppendLine($"Unknown XML element '<{e.Element.Name}>' for element '<{e.ObjectBeingDeserialized.GetType().Name}>' at line {e.LineNumber}.");
        }

        /// <summary>
        /// Records nothing, so unknown items reach the log only through the attribute and element
        /// handlers above.
        /// </summary>
        private static void OnUnknownNode(object sender, XmlNodeEventArgs e)
        {
        }

        /// <summary>
        /// Deserialize a system configuration xml string
        /// </summary>
        /// <param name="xml">Xml string to deserialize</param>
        /// <returns>Object deserialized</returns>
        public static SystemConfigurationXml Deserialize(string xml)
        {
            // Clearing before the call keeps messages from an earlier Deserialize out of this
            // run's list.
            s_stringBuilder.Clear();
            var result = SerializationHelper.Deserialize<SystemConfigurationXml>(xml, OnUnknownAttribute, OnUnknownElement, OnUnknownNode);
            if (s_stringBuilder.Length > 0)
            {
                Diagnostics.MessageManager.This.PostWarning("SystemConfigurationXml", s_stringBuilder.ToString());
            }

            return result;
        }

        /// <summary>
        /// Indicates whether if data privacy is enabled.
        /// </summary>
        public bool IsDataPrivacyEnabled()
        {
            return PrivacyDataSettingsHelper.IsDataPrivacyEnabled(PrivacyDataSettings);
        }

        /// <summary>
        /// Serialize the system configuration xml to a string
        /// </summary>
        /// <returns>Xml string of the serialized object</returns>
        public string Serialize()
        {
            // A local builder, unlike s_stringBuilder, so each call's output is kept apart.
            StringBuilder stringBuilder = new StringBuilder();

            // We use the class StringWriterWithEncoding instead of StringWriter
            // so we don't get an exception when using this
            // SystemConfigurationXml.Serialize() Function in unit tests.
            // See : http://stackoverflow.com/q/959028/742823
            using (TextWriter writer = new QualaZo.Common.Infrastructure.Helpers.StringWriterWithEncoding(stringBuilder, FileManager.Utf8EncodingNoBom))
            {
                // Mapping the empty prefix to the empty namespace stops XmlSerializer from adding
                // its default xmlns:xsi and xmlns:xsd declarations to the root element.
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                ns.Add(string.Empty, string.Empty);
                XmlSerializer serializer = new XmlSerializer(typeof(SystemConfigurationXml));
                serializer.Serialize(writer, this, ns);
            }

            return stringBuilder.ToString();
        }
    }
}
