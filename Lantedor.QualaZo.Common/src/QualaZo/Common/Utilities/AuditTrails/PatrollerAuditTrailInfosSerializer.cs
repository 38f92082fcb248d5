/*
 * Converts a set of string key/value pairs to and from a small XML text. Serialize writes each
 * pair as an Attribute element, with key and value attributes, under Infos and Attributes.
 * Deserialize reads any such element back into a fresh instance's dictionary.
 */
namespace QualaZo.Common.Utilities.AuditTrails
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;

    public class PatrollerAuditTrailInfosSerializer
    {
        public Dictionary<string, string> Attributes { get; set; }

        public PatrollerAuditTrailInfosSerializer()
        {
            // Starts empty, so Serialize on a new instance yields Infos holding only an empty
            // Attributes element.
            this.Attributes = new Dictionary<string, string>();
        }

        public string Serialize()
        {
            XmlDocument document = new XmlDocument();

            // Element <Infos>
            XmlElement parent = document.CreateElement("Infos");

            // Element <Attributes>
            // Attributes of the object which was changed.
            XmlElement attributes = document.CreateElement("Attributes");

            document.AppendChild(parent);
            parent.AppendChild(attributes);

            // Example: {Name: A} adds one element with key="Name" and value="A"; characters such
            // as & or quotes are escaped when the XML text is produced.
            foreach (KeyValuePair<string, string> pair in this.Attributes)
            {
                XmlNode node = document.CreateElement("Attribute");
                XmlAttribute keyAtt = document.CreateAttribute("key");
                keyAtt.Value = pair.Key;
                node.Attributes.Append(keyAtt);

                XmlAttribute valueAtt = document.CreateAttribute("value");
                valueAtt.Value = pair.Value;

                node.Attributes.Append(valueAtt);
                attributes.AppendChild(node);
            }

            // No XML declaration is added, so the result starts directly with the Infos element.
            return document.InnerXml;
        }

        public static PatrollerAuditTrailInfosSerializer Deserialize(string xml)
        {
            PatrollerAuditTrailInfosSerializer serializer = new PatrollerAuditTrailInfosSerializer();

            using (StringReader stringXmlReader = new StringReader(xml))
            {
                using (XmlReader xmlReader = XmlReader.Create(stringXmlReader))
                {
                    while (xmlReader.Read())
                    {
                        if (xmlReader.IsStartElement())
                        {
                            // Matches Attribute elements at any depth, not only under Attributes,
                            // and skips those lacking key or value.
                            if (xmlReader.Name == "Attribute")
                            {
                                string key = xmlReader["key"];
                                string value = xmlReader["value"];
                                if (key != null && value != null)
                                {
                                    // Add throws on a repeated key, so duplicate keys in the XML
                                    // make Deserialize fail.
                                    serializer.Attributes.Add(key, value);
                                }
                            }
                        }
                    }
                }
            }

            return serializer;
        }
    }
}
