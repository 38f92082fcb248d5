/*
 * Lets a Collection<T> read and write its items as a sequence of child elements inside the wrapper
 * element that the enclosing XmlSerializer handles. Each item goes through its own XmlSerializer
 * for T, so items use T's normal root element name and mapping.
 */
using System.Collections.ObjectModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Lantedor.QualaZo.Common.Xml
{
    /// <summary>
    /// Provides a serializable generic collection
    /// </summary>
    /// <typeparam name="T">Type of the collection</typeparam>
    public class XmlSerializableCollection<T> : Collection<T>, IXmlSerializable
    {
        /// <summary>
        /// This method returns null because the XmlSchema of the reader and writer are the same.
        /// Don't remove it, it is needed in order to implement the IXmlSerializable interface
        /// </summary>
        /// <returns>null</returns>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Deserialize the list of element read by the reader
        /// </summary>
        /// <param name="reader">Reader</param>
        public void ReadXml(XmlReader reader)
        {
            // IsEmptyElement must be captured before Read, because afterwards it describes the
            // next node. For a self-closing wrapper such as <Items/>, the collection stays empty
            // and the reader already sits past it.
            bool isEmptyElement = reader.IsEmptyElement;
            reader.Read();
            if (isEmptyElement)
            {
                return;
            }

            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            // Each Deserialize call consumes one whole child element, so the loop ends at the
            // wrapper's end tag; every child must be an element that T's serializer accepts.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                T element = (T)xmlSerializer.Deserialize(reader);
                Add(element);
            }

            if (reader.NodeType == XmlNodeType.EndElement)
            {
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Serialize the elements in the list
        /// </summary>
        /// <param name="writer">Writer</param>
        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            foreach (T element in Items)
            {
                xmlSerializer.Serialize(writer, element);
            }
        }
    }
}
