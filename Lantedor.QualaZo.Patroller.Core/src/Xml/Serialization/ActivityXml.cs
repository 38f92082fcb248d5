using System;
using System.Xml;

namespace Lantedor.QualaZo.Patroller.Core.Xml.Serialization
{
    /// <summary>
    /// xml representation of an Activity node
    /// </summary>
    public sealed class ActivityXml : XmlEntity
    {
        private const string TimestampAttributeName = "Timestamp";
        private const string TypeAttributeName = "Type";

        /// <summary>
        /// Timestamp
        /// </summary>
        public string Timestamp { get; set; }

        /// <summary>
        /// activity type
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Deserializes an activity.
        /// </summary>
        /// <param name="xmlReader">XmlReader object</param>
        public void Deserialize(XmlReader xmlReader)
        {
            // The reader must be positioned on an Activity element. Otherwise nothing is read and
            // the reader does not move.
            if (!IsActivityElement(xmlReader)) return;
            bool endOfProcessing = false;
            // Reads forward to the matching end tag, which leaves the reader just past it. An
            // empty Activity element produces no EndElement, so the loop stops after reading its
            // attributes.
            while (!xmlReader.EOF && !endOfProcessing)
            {
                switch (xmlReader.NodeType)
                {
                    case XmlNodeType.Element:
                        // Attributes are read only from Activity elements. Child elements are
                        // ignored.
                        if (IsActivityElement(xmlReader))
                        {
                            endOfProcessing = xmlReader.IsEmptyElement;
                            Timestamp = GetStringAttribute(xmlReader, TimestampAttributeName);
                            Type = GetStringAttribute(xmlReader, TypeAttributeName);
                        }
                        break;
                    case XmlNodeType.EndElement:
                        endOfProcessing = IsActivityElement(xmlReader);
                        break;
                }
                xmlReader.Read();
            }
        }

        /// <summary>
        /// Serializes an activity.
        /// </summary>
        /// <param name="xmlWriter">XmlWriter object</param>
        public void Serialize(XmlWriter xmlWriter)
        {
            // Every entity uses the same av1 prefix and namespace. Changing it breaks readers that
            // match on this namespace.
            xmlWriter.WriteStartElement("av1", "Activity", "http://www.lpr-vendor.example/QualaZo/2014/03");
            // Null or empty values are left out rather than written as empty attributes.
            WriteAttributeString(xmlWriter, TimestampAttributeName, Timestamp);
            WriteAttributeString(xmlWriter, TypeAttributeName, Type);
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Check if the current element is a valid Activity element.
        /// </summary>
        /// <param name="xmlReader">XmlReader object</param>
        /// <returns></returns>
        private static bool IsActivityElement(XmlReader xmlReader)
        {
            return string.Equals(xmlReader.LocalName, "Activity", StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
