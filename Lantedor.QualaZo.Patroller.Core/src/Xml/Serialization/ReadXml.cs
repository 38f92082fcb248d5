using System;
using System.Text;
using System.Xml;
using Lantedor.QualaZo.Patroller.Core.Xml;

namespace Lantedor.QualaZo.Patroller.Core.Xml.Serialization
{
    /// <summary>
    /// xml representation of a Read node
    /// </summary>
    public sealed class ReadXml : XmlEntity
    {
        private const string CameraOrientationAttributeName = "CameraOrientation";
        private const string CivicNumberAttributeName = "CivicNumber";
        private const string ContextImageElementName = "ContextImage";
        private const string IsManualAttributeName = "IsManual";
        private const string LprImageElementName = "LprImage";
        private const string PatrollerPositionIdAttributeName = "PatrollerPositionId";
        private const string PlateNumberAttributeName = "PlateNumber";
        private const string PlatePositionIdAttributeName = "PlatePositionId";
        private const string ReadIdAttributeName = "ReadId";
        private const string StateAttributeName = "State";
        private const string StreetNameAttributeName = "StreetName";
        private const string TimestampAttributeName = "Timestamp";
        private const string TireImageElementName = "TireImage";

        /// <summary>
        /// xml string containing attributes values
        /// </summary>
        public string Attributes { get; set; }

        /// <summary>
        /// Camera orientation used when recording the license plate.
        /// </summary>
        public string CameraOrientation { get; set; }

        /// <summary>
        /// User defined civic number
        /// </summary>
        public string CivicNumber { get; set; }

        /// <summary>
        /// File name of the context image in the Images folder
        /// </summary>
        public string ContextImage { get; set; }

        /// <summary>
        /// indicates if it was a manual read
        /// </summary>
        public string IsManual { get; set; }

        /// <summary>
        /// File name of the lpr image in the Images folder
        /// </summary>
        public string LprImage { get; set; }

        /// <summary>
        /// Unique identifier of the vehicle position
        /// </summary>
        public Guid PatrollerPositionId { get; set; }

        /// <summary>
        /// License plate number
        /// </summary>
        public string PlateNumber { get; set; }

        /// <summary>
        /// Unique identifier of the license plate position
        /// </summary>
        public Guid PlatePositionId { get; set; }

        /// <summary>
        /// Unique identifier of the read event
        /// </summary>
        public Guid ReadId { get; set; }

        /// <summary>
        /// State of the licence plate
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// User defined location
        /// </summary>
        public string StreetName { get; set; }

        /// <summary>
        /// File name of the tire image in the Images folder
        /// </summary>
        public string TireImage { get; set; }

        /// <summary>
        /// Format:2014/06/20 20:21:53
        /// </summary>
        public string TimestampUtc { get; set; }

        /// <summary>
        /// Deserializes a processed read.
        /// </summary>
        /// <param name="xmlReader">XmlReader object</param>
        public void Deserialize(XmlReader xmlReader)
        {
            // The reader must start on a Read element. The loop stops after the matching end tag,
            // after the element itself when it is empty, or at EOF.
            if (!IsReadElement(xmlReader)) return;
            bool endOfProcessing = false;
            while (!xmlReader.EOF && !endOfProcessing)
            {
                switch (xmlReader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (IsReadElement(xmlReader))
                        {
                            endOfProcessing = xmlReader.IsEmptyElement;
                            ReadId = GetGuidAttribute(xmlReader, ReadIdAttributeName);
                            PlateNumber = GetStringAttribute(xmlReader, PlateNumberAttributeName);
                            State = GetStringAttribute(xmlReader, StateAttributeName);
                            CivicNumber = GetStringAttribute(xmlReader, CivicNumberAttributeName);
                            StreetName = GetStringAttribute(xmlReader, StreetNameAttributeName);
                            CameraOrientation = GetStringAttribute(xmlReader, CameraOrientationAttributeName);
                            IsManual = GetStringAttribute(xmlReader, IsManualAttributeName);
                            TimestampUtc = GetStringAttribute(xmlReader, TimestampAttributeName);
                            // A missing position id becomes Guid.Empty, which matches what the
                            // converter writes when there is no position.
                            PatrollerPositionId =
                                GetGuidAttribute(xmlReader, PatrollerPositionIdAttributeName);
                            PlatePositionId = GetGuidAttribute(xmlReader, PlatePositionIdAttributeName);
                        }
                        else if (IsAttributesElement(xmlReader))
                        {
                            var xmlDocument = new XmlDocument();
                            // ReadOuterXml moves past the Attributes subtree onto the next node,
                            // so the loop's Read is not applied after it.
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
                            // The namespace-free copy is stored. ImportData puts it back under the
                            // av1 namespace when serializing.
                            xmlWriter.ImportNodes(xmlDocument.DocumentElement);
                            xmlWriter.Flush();
                            xmlWriter.Close();
                            Attributes = sb.ToString();
                            continue;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        endOfProcessing = IsReadElement(xmlReader);
                        break;
                }
                xmlReader.Read();
            }
        }

        /// <summary>
        /// Serializes a processed read.
        /// </summary>
        /// <param name="xmlWriter">XmlWriter object</param>
        public void Serialize(XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("av1", "Read", "http://www.lpr-vendor.example/QualaZo/2014/03");
            WriteAttributeString(xmlWriter, ReadIdAttributeName, ReadId.ToString());
            WriteAttributeString(xmlWriter, PlateNumberAttributeName, PlateNumber);
            WriteAttributeString(xmlWriter, StateAttributeName, State);
            WriteAttributeString(xmlWriter, CivicNumberAttributeName, CivicNumber);
            WriteAttributeString(xmlWriter, StreetNameAttributeName, StreetName);
            WriteAttributeString(xmlWriter, CameraOrientationAttributeName, CameraOrientation);
            WriteAttributeString(xmlWriter, IsManualAttributeName, IsManual);
            WriteAttributeString(xmlWriter, TimestampAttributeName, TimestampUtc);
            // Both position ids are always written, with Guid.Empty shown as the all-zero GUID.
            WriteAttributeString(xmlWriter, PatrollerPositionIdAttributeName, PatrollerPositionId.ToString());
            WriteAttributeString(xmlWriter, PlatePositionIdAttributeName, PlatePositionId.ToString());
            // The image file names are child elements, which the offload stylesheet shows as images.
            WriteImageElement(xmlWriter, ContextImageElementName, ContextImage);
            WriteImageElement(xmlWriter, LprImageElementName, LprImage);
            WriteImageElement(xmlWriter, TireImageElementName, TireImage);
            // A non-empty Attributes value must be well-formed XML, because ImportData parses it
            // and throws otherwise.
            if (!string.IsNullOrEmpty(Attributes))
            {
                xmlWriter.ImportData(Attributes, "av1", "http://www.lpr-vendor.example/QualaZo/2014/03");
            }
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes an image file name as a child element; no name writes nothing.
        /// </summary>
        private static void WriteImageElement(XmlWriter xmlWriter, string elementName, string fileName)
        {
            if (string.IsNullOrEmpty(fileName)) return;
            xmlWriter.WriteElementString("av1", elementName, "http://www.lpr-vendor.example/QualaZo/2014/03", fileName);
        }

        /// <summary>
        /// Check if the current element is an Attributes element.
        /// </summary>
        /// <param name="xmlReader">XmlReader object</param>
        /// <returns></returns>
        private static bool IsAttributesElement(XmlReader xmlReader)
        {
            return string.Equals(xmlReader.LocalName, "Attributes", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Check if the current element is a valid Read element.
        /// </summary>
        /// <param name="xmlReader">XmlReader object</param>
        /// <returns></returns>
        private static bool IsReadElement(XmlReader xmlReader)
        {
            return string.Equals(xmlReader.LocalName, "Read", StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
