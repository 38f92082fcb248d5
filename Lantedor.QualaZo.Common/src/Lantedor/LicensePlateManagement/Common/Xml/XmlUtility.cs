using System.Xml;

namespace Lantedor.LicensePlateManagement.Common.Xml
{
    /// <summary>
    /// Small helpers to build XML documents element by element.
    /// </summary>
    public static class XmlUtility
    {
        /// <summary>
        /// Returns the document's root element named pTag, creating it when the document has no
        /// root yet. Null when the document already has a root of another name.
        /// </summary>
        public static XmlElement GetHeader(XmlDocument pDocument, string pTag)
        {
            if (pDocument.DocumentElement == null)
            {
                return (XmlElement)pDocument.AppendChild(pDocument.CreateElement(pTag));
            }
            return pDocument.DocumentElement.Name == pTag ? pDocument.DocumentElement : null;
        }

        /// <summary>
        /// Appends a new element holding pValue as its text under pParent.
        /// </summary>
        public static XmlElement CreateElementAndSetValue(XmlDocument pDocument, XmlElement pParent, string pName, string pValue)
        {
            var element = CreateEmptyElement(pDocument, pName, pParent);
            element.InnerText = pValue ?? string.Empty;
            return element;
        }

        /// <summary>
        /// Appends a new empty element under pParent.
        /// </summary>
        public static XmlElement CreateEmptyElement(XmlDocument pDocument, string pName, XmlElement pParent)
        {
            var element = pDocument.CreateElement(pName);
            pParent.AppendChild(element);
            return element;
        }

        /// <summary>
        /// Sets an attribute on pElement.
        /// </summary>
        public static XmlAttribute AddAttribute(XmlDocument pDocument, XmlElement pElement, string pName, string pValue)
        {
            var attribute = pDocument.CreateAttribute(pName);
            attribute.Value = pValue;
            pElement.Attributes.Append(attribute);
            return attribute;
        }
    }
}
