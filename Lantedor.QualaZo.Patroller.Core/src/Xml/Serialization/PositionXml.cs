using System;
using System.Xml;

namespace Lantedor.QualaZo.Patroller.Core.Xml.Serialization
{
    /// <summary>
    /// xml representation of a Position node
    /// </summary>
    public sealed class PositionXml : XmlEntity
    {
        private const string HeadingAttributeName = "Heading";
        private const string IdAttributeName = "Id";
        private const string LatitudeAttributeName = "Latitude";
        private const string LongitudeAttributeName = "Longitude";
        private const string SpeedAttributeName = "Speed";
        private const string TimestampAttributeName = "Timestamp";

        /// <summary>
        /// heading value
        /// </summary>
        public string Heading { get; set; }

        /// <summary>
        /// Unique position identifier
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// latitude value
        /// </summary>
        public string Latitude { get; set; }

        /// <summary>
        /// longitude value
        /// </summary>
        public string Longitude { get; set; }

        /// <summary>
        /// speed value
        /// </summary>
        public string Speed { get; set; }

        /// <summary>
        /// Format:2014/06/20 20:21:53
        /// </summary>
        public string TimestampUtc { get; set; }

        /// <summary>
        /// Deserializes a processed patroller position.
        /// </summary>
        /// <param name="xmlReader">XmlReader object</param>
        public void Deserialize(XmlReader xmlReader)
        {
            // Same reading pattern as the other entities: the reader must start on Position and
            // ends just past its end tag, or past the element itself when it is empty.
            if (!IsPositionElement(xmlReader)) return;
            bool endOfProcessing = false;
            while (!xmlReader.EOF && !endOfProcessing)
            {
                switch (xmlReader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (IsPositionElement(xmlReader))
                        {
                            endOfProcessing = xmlReader.IsEmptyElement;
                            // Missing attributes become null or Guid.Empty, and Serialize then
                            // leaves out the null ones.
                            Id = GetGuidAttribute(xmlReader, IdAttributeName);
                            Heading = GetStringAttribute(xmlReader, HeadingAttributeName);
                            Speed = GetStringAttribute(xmlReader, SpeedAttributeName);
                            Longitude = GetStringAttribute(xmlReader, LongitudeAttributeName);
                            Latitude = GetStringAttribute(xmlReader, LatitudeAttributeName);
                            TimestampUtc = GetStringAttribute(xmlReader, TimestampAttributeName);
                        }
                        break;
                    case XmlNodeType.EndElement:
                        endOfProcessing = IsPositionElement(xmlReader);
                        break;
                }
                xmlReader.Read();
            }
        }

        /// <summary>
        /// Serializes a processed patroller position.
        /// </summary>
        /// <param name="xmlWriter">XmlWriter object</param>
        public void Serialize(XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("av1", "Position", "http://www.lpr-vendor.example/QualaZo/2014/03");
            // Id is always written, because even Guid.Empty has a non-empty string form.
            WriteAttributeString(xmlWriter, IdAttributeName, Id.ToString());
            WriteAttributeString(xmlWriter, HeadingAttributeName, Heading);
            WriteAttributeString(xmlWriter, SpeedAttributeName, Speed);
            // The order is Longitude, then Latitude. Converters set these from X and Y
            // respectively.
            WriteAttributeString(xmlWriter, LongitudeAttributeName, Longitude);
            WriteAttributeString(xmlWriter, LatitudeAttributeName, Latitude);
            WriteAttributeString(xmlWriter, TimestampAttributeName, TimestampUtc);
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Check if the current element is a valid Position element.
        /// </summary>
        /// <param name="xmlReader">XmlReader object</param>
        /// <returns></returns>
        private static bool IsPositionElement(XmlReader xmlReader)
        {
            return string.Equals(xmlReader.LocalName, "Position", StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
