using System;
using System.Linq;
using System.Xml;

namespace Lantedor.QualaZo.Patroller.Core.Xml
{
    /// <summary>
    /// Implements extension methods for XmlWriter class
    /// </summary>
    internal static class XmlWriterExtension
    {
        /// <summary>
        /// Imports data from an xml string with provided prefix and namespace
        /// </summary>
        public static void ImportData(this XmlWriter xmlWriter, string xmlData, string prefix, string ns)
        {
            // Re-parses the stored fragment and writes it under the given prefix and namespace.
            // Malformed XML throws XmlException out of LoadXml.
            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xmlData);
            if (xmlDoc.DocumentElement == null)
            {
                return;
            }
            ImportNodes(xmlWriter, xmlDoc.DocumentElement, prefix, ns);
        }

        /// <summary>
        /// Imports nodes using an XmlNode
        /// </summary>
        /// <param name="xmlWriter">XmlWriter object</param>
        /// <param name="xmlNode">The XmlNode to copy</param>
        public static void ImportNodes(this XmlWriter xmlWriter, XmlNode xmlNode)
        {
            PrivateImportNodes(xmlWriter, xmlNode);
        }

        /// <summary>
        /// Imports nodes from one XmlNode object to an XmlWriter object.
        /// </summary>
        /// <param name="xmlWriter">XmlWriter object</param>
        /// <param name="xmlNode">XmlNode object</param>
        private static void PrivateImportNodes(XmlWriter xmlWriter, XmlNode xmlNode)
        {
            // Element, text and unknown nodes end after one pass. An EndElement node is the only
            // case that loops, and only until its name matches.
            bool endProcessing = false;
            // baseName is the local name of the node passed in. It is compared with the
            // end-element name in the loop.
            var baseName = xmlNode.LocalName;
            while (!endProcessing)
            {
                switch (xmlNode.NodeType)
                {
                    case XmlNodeType.Element:
                        // Only the local name is written, so the source prefix and namespace are
                        // dropped and the element takes the writer's default namespace.
                        xmlWriter.WriteStartElement(xmlNode.LocalName);
                        if (xmlNode.Attributes != null)
                        {
                            foreach (XmlAttribute xmlAttribute in xmlNode.Attributes)
                            {
                                // Namespace declarations are skipped so the copy carries no source
                                // namespaces. Other prefixed attributes keep only their local
                                // name.
                                if (!string.Equals(xmlAttribute.Prefix, "xmlns", StringComparison.InvariantCultureIgnoreCase)
                                    && !string.Equals(xmlAttribute.Name, "xmlns", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    xmlWriter.WriteAttributeString(xmlAttribute.LocalName, xmlAttribute.Value);
                                }
                            }
                        }
                        foreach (XmlNode childNode in xmlNode.ChildNodes)
                        {
                            PrivateImportNodes(xmlWriter, childNode);
                        }
                        xmlWriter.WriteEndElement();
                        endProcessing = true;
                        break;
                    case XmlNodeType.Text:
                    case XmlNodeType.CDATA:
                    case XmlNodeType.SignificantWhitespace:
                        // CDATA and significant whitespace are written as text. WriteString escapes
                        // markup characters. Other node types such as comments are dropped by the
                        // default case.
                        xmlWriter.WriteString(xmlNode.Value);
                        endProcessing = true;
                        break;
                    case XmlNodeType.EndElement:
                        // If the names do not match, the loop repeats on the same node and never
                        // ends.
                        endProcessing = string.Equals(baseName, xmlNode.LocalName, StringComparison.InvariantCultureIgnoreCase);
                        break;
                    default:
                        endProcessing = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Import nodes recursively passing the prefix and namespace
        /// </summary>
        private static void ImportNodes(XmlWriter xmlWriter, XmlNode xmlNode, string prefix, string ns)
        {
            // Every element is re-created under prefix and namespace. Text, CDATA and significant
            // whitespace are copied as text, and all other node types are silently skipped.
            switch (xmlNode.NodeType)
            {
                case XmlNodeType.Element:
                    xmlWriter.WriteStartElement(prefix, xmlNode.LocalName, ns);
                    if (xmlNode.Attributes != null)
                    {
                        foreach (XmlAttribute xmlAttribute in xmlNode.Attributes)
                        {
                            // Attributes are written unqualified, and xmlns declarations are
                            // skipped.
                            if (!string.Equals(xmlAttribute.Prefix, "xmlns", StringComparison.InvariantCultureIgnoreCase)
                                && !string.Equals(xmlAttribute.Name, "xmlns", StringComparison.InvariantCultureIgnoreCase))
                            {
                                xmlWriter.WriteAttributeString(xmlAttribute.LocalName, xmlAttribute.Value);
                            }
                        }
                    }
                    foreach (XmlNode childNode in xmlNode.ChildNodes)
                    {
                        ImportNodes(xmlWriter, childNode, prefix, ns);
                    }
                    xmlWriter.WriteEndElement();
                    break;
                case XmlNodeType.Text:
                case XmlNodeType.CDATA:
                case XmlNodeType.SignificantWhitespace:
                    xmlWriter.WriteString(xmlNode.Value);
                    break;
            }
        }
    }
}
