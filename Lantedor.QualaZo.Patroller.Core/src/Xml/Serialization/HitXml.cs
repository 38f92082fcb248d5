using System;
using System.Text;
using System.Xml;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.QualaZo.Patroller.Core.Xml;

namespace Lantedor.QualaZo.Patroller.Core.Xml.Serialization
{
    /// <summary>
    /// xml representation of a Hit node
    /// </summary>
    public sealed class HitXml : XmlEntity
    {
        private const string ActionAttributeName = "Action";
        private const string HitTypeAttributeName = "HitType";
        private const string IdAttributeName = "Id";
        private const string MatchedPlateAttributeName = "MatchedPlate";
        private const string PlateNumberAttributeName = "PlateNumber";
        private const string ReadId1AttributeName = "ReadId1";
        private const string ReadId2AttributeName = "ReadId2";
        private const string RejectReasonAttributeName = "RejectReason";
        private const string TimestampAttributeName = "Timestamp";

        /// <summary>
        /// Attributes xml string
        /// </summary>
        public string Attributes { get; set; }

        /// <summary>
        /// License plate number
        /// </summary>
        public string DisplayPlateNumber { get; set; }

        /// <summary>
        ///  unique hit identifier
        /// </summary>
        public Guid HitId { get; set; }

        /// <summary>
        /// specific hit type
        /// </summary>
        public string HitType { get; set; }

        /// <summary>
        /// User action type
        /// </summary>
        public string HitUserAction { get; set; }

        /// <summary>
        /// The matched license plate number
        /// </summary>
        public string MatchedPlate { get; set; }

        /// <summary>
        /// read 1 unique identifier
        /// </summary>
        public Guid ReadId1 { get; set; }

        /// <summary>
        /// read 2 unique identifier
        /// </summary>
        public Guid ReadId2 { get; set; }

        /// <summary>
        /// rejection reason causing the quick release
        /// </summary>
        public string RejectReason { get; set; }

        /// <summary>
        /// Format:2014/06/20 20:21:53
        /// </summary>
        public string TimestampUtc { get; set; }

        /// <summary>
        /// Deserializes a processed hit.
        /// </summary>
        /// <param name="xmlReader">XmlReader object</param>
        public void Deserialize(XmlReader xmlReader)
        {
            // The reader must be positioned on a Hit element. Reading continues past the matching
            // end tag.
            if (!IsHitElement(xmlReader)) return;
            bool endOfProcessing = false;
            while (!xmlReader.EOF && !endOfProcessing)
            {
                switch (xmlReader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (IsHitElement(xmlReader))
                        {
                            endOfProcessing = xmlReader.IsEmptyElement;
                            // A missing or malformed Id becomes Guid.Empty rather than an error.
                            HitId = GetGuidAttribute(xmlReader, IdAttributeName);
                            DisplayPlateNumber = GetStringAttribute(xmlReader, PlateNumberAttributeName);
                            HitType = GetStringAttribute(xmlReader, HitTypeAttributeName);
                            HitUserAction = GetStringAttribute(xmlReader, ActionAttributeName);
                            MatchedPlate = GetStringAttribute(xmlReader, MatchedPlateAttributeName);
                            ReadId1 = GetGuidAttribute(xmlReader, ReadId1AttributeName);
                            ReadId2 = GetGuidAttribute(xmlReader, ReadId2AttributeName);
                            TimestampUtc = GetStringAttribute(xmlReader, TimestampAttributeName);
                            RejectReason = GetStringAttribute(xmlReader, RejectReasonAttributeName);
                        }
                        else if (IsAttributesElement(xmlReader))
                        {
                            var xmlDocument = new XmlDocument();
                            // ReadOuterXml already moves the reader past Attributes, so the Read
                            // at the bottom of the loop is skipped for this node and the node
                            // that follows Attributes is examined next.
                            var outerXml = xmlReader.ReadOuterXml();
                            xmlDocument.LoadXml(outerXml);
                            var settings = new XmlWriterSettings
                            {
                                ConformanceLevel = ConformanceLevel.Fragment,
                                IndentChars = "\t",
                                Encoding = Encoding.UTF8,
                                OmitXmlDeclaration = true
                            };
                            var sb = new StringBuilder();
                            var xmlWriter = XmlWriter.Create(sb, settings);
                            // Strips namespaces so the stored fragment is namespace-free.
                            // Serialize adds av1 again through ImportData.
                            xmlWriter.ImportNodes(xmlDocument.DocumentElement);
                            xmlWriter.Flush();
                            xmlWriter.Close();
                            Attributes = sb.ToString();
                            continue;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        endOfProcessing = IsHitElement(xmlReader);
                        break;
                }
                xmlReader.Read();
            }
        }

        /// <summary>
        /// Serializes a processed hit.
        /// </summary>
        /// <param name="xmlWriter">XmlWriter object</param>
        public void Serialize(XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("av1", "Hit", "http://www.lpr-vendor.example/QualaZo/2014/03");
            // Written directly rather than through the helper, so Id is always present, even as
            // Guid.Empty.
            xmlWriter.WriteAttributeString(IdAttributeName, HitId.ToString());
            WriteAttributeString(xmlWriter, PlateNumberAttributeName, DisplayPlateNumber);
            WriteAttributeString(xmlWriter, HitTypeAttributeName, HitType);
            WriteAttributeString(xmlWriter, ActionAttributeName, HitUserAction);
            WriteAttributeString(xmlWriter, MatchedPlateAttributeName, MatchedPlate);
            // Guid.ToString never returns empty, so empty read ids are still written as all-zero
            // GUIDs.
            WriteAttributeString(xmlWriter, ReadId1AttributeName, ReadId1.ToString());
            WriteAttributeString(xmlWriter, ReadId2AttributeName, ReadId2.ToString());
            WriteAttributeString(xmlWriter, TimestampAttributeName, TimestampUtc);
            WriteAttributeString(xmlWriter, RejectReasonAttributeName, RejectReason);
            // The fragment is written as a child element after the attributes, so it must come
            // after all attribute writes.
            if (!string.IsNullOrEmpty(Attributes))
            {
                xmlWriter.ImportData(Attributes, "av1", "http://www.lpr-vendor.example/QualaZo/2014/03");
            }
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Check if the current element is an Attributes element
        /// </summary>
        /// <param name="xmlReader">XmlReader object</param>
        /// <returns></returns>
        private static bool IsAttributesElement(XmlReader xmlReader)
        {
            return string.Equals(xmlReader.LocalName, "Attributes", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Check if the current element is a valid Hit element.
        /// </summary>
        /// <param name="xmlReader">XmlReader object</param>
        /// <returns></returns>
        private static bool IsHitElement(XmlReader xmlReader)
        {
            return string.Equals(xmlReader.LocalName, "Hit", StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
