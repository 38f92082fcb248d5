using System;
using System.Xml;

namespace Lantedor.QualaZo.Patroller.Core.Xml.Serialization
{
    /// <summary>
    /// The base class of the xml entities.
    /// </summary>
    public abstract class XmlEntity
    {
        /// <summary>
        /// Gets the value of a Guid attribute.
        /// </summary>
        /// <param name="xmlReader">XmlReader object</param>
        /// <param name="attribute">The attribute name</param>
        /// <returns>The guid value</returns>
        protected Guid GetGuidAttribute(XmlReader xmlReader, string attribute)
        {
            // With no attributes at all the reader is not queried, and the result is Guid.Empty.
            if (!xmlReader.HasAttributes) return Guid.Empty;
            Guid value;
            try
            {
                var attr = xmlReader.GetAttribute(attribute);
                // TryParse sets value to Guid.Empty on failure, including a null attribute, so a
                // missing or bad id gives Guid.Empty.
                Guid.TryParse(attr, out value);
            }
            catch (Exception)
            {
                value = Guid.Empty;
            }
            return value;
        }

        /// <summary>
        /// Gets the value of a string attribute.
        /// </summary>
        /// <param name="xmlReader">XmlReader object</param>
        /// <param name="attribute">The attribute name</param>
        /// <returns>The string value</returns>
        protected string GetStringAttribute(XmlReader xmlReader, string attribute)
        {
            // null means absent. Callers and WriteAttributeString treat null and empty the same
            // way.
            if (!xmlReader.HasAttributes) return null;
            try
            {
                return xmlReader.GetAttribute(attribute);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Writes a string attribute
        /// </summary>
        /// <param name="xmlWriter">The xmlWriter object</param>
        /// <param name="attributeName">The attribute name</param>
        /// <param name="attributeValue">the attribute value</param>
        protected void WriteAttributeString(XmlWriter xmlWriter, string attributeName, string attributeValue)
        {
            // Null and empty values are both skipped, so an empty string does not survive a
            // serialize and deserialize cycle; it comes back as null.
            if (string.IsNullOrEmpty(attributeValue)) return;
            xmlWriter.WriteAttributeString(attributeName, attributeValue);
        }
    }
}
