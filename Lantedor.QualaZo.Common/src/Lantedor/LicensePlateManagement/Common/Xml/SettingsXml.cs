using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Lantedor.LicensePlateManagement.Common.Xml
{
    /// <summary>
    /// Accept reasons offered to the user when a hit is accepted, in groups.
    /// </summary>
    [Serializable]
    public class AcceptReasonsSettingsXml
    {
        public bool ShowNoInfractionOption { get; set; }

        [XmlArrayItem("AcceptReasonsGroup")]
        public List<AcceptReasonsGroupXml> AcceptReasonsGroups { get; set; } = new List<AcceptReasonsGroupXml>();
    }

    /// <summary>
    /// A named group of accept reasons.
    /// </summary>
    [Serializable]
    public class AcceptReasonsGroupXml
    {
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// True when a reason of the group must be chosen before a hit is accepted.
        /// </summary>
        [XmlAttribute]
        public bool IsMandatory { get; set; }

        /// <summary>
        /// The hit attribute that holds the reason chosen in the group.
        /// </summary>
        [XmlAttribute]
        public string AttributeKey { get; set; }

        [XmlArrayItem("AcceptReason")]
        public List<string> AcceptReasons { get; set; } = new List<string>();

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Server-side hotlist settings: where the matching runs, the reject reasons, categories and
    /// the attributes asked for a manual entry.
    /// </summary>
    [Serializable]
    public class HotlistSettingsXml
    {
        public bool IsServerSideMatching { get; set; }

        [XmlArrayItem("RejectReason")]
        public List<string> HotlistRejectReasons { get; set; } = new List<string>();

        [XmlArrayItem("Category")]
        public List<string> HotlistCategories { get; set; } = new List<string>();

        [XmlArrayItem("Attribute")]
        public List<string> HotlistManualEntryAttributes { get; set; } = new List<string>();
    }

    /// <summary>
    /// Server-side permit settings.
    /// </summary>
    [Serializable]
    public class PermitSettingsXml
    {
        [XmlArrayItem("RejectReason")]
        public List<string> PermitRejectReasons { get; set; } = new List<string>();
    }

    /// <summary>
    /// Server-side overtime settings.
    /// </summary>
    [Serializable]
    public class OvertimeSettingsXml
    {
        [XmlArrayItem("RejectReason")]
        public List<string> OvertimeRejectReasons { get; set; } = new List<string>();
    }

    /// <summary>
    /// Server-side map settings.
    /// </summary>
    [Serializable]
    public class MapEngineSettingsXml
    {
        public string MapEngine { get; set; }
    }

    /// <summary>
    /// Server-side report settings.
    /// </summary>
    [Serializable]
    public class ReportSettingsXml
    {
        [XmlArrayItem("Report")]
        public List<string> Reports { get; set; } = new List<string>();
    }

    /// <summary>
    /// Settings the server gives one patroller.
    /// </summary>
    [Serializable]
    public class PatrollerSpecificSettingsXml
    {
        [XmlAttribute]
        public Guid Id { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// When the patroller's name was last changed on the server (UTC).
        /// </summary>
        public DateTime LastUpdatedNameUtc { get; set; }

        /// <summary>
        /// Number of buffered hits of a listed priority after which further ones are rejected
        /// (0 turns the rule off).
        /// </summary>
        public int AckBufferRejectCount { get; set; }

        [XmlArrayItem("Priority")]
        public List<int> AckBufferRejectPriority { get; set; } = new List<int>();

        /// <summary>
        /// Minutes during which the same hotlist hit is not raised again.
        /// </summary>
        public int DuplicateHotlistDelay { get; set; }
    }

    /// <summary>
    /// The patroller-specific settings of every patroller.
    /// </summary>
    [Serializable]
    public class PatrollerSpecificSettingsCollectionXml : List<PatrollerSpecificSettingsXml>
    {
    }
}
