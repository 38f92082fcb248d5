// Stand-in for the maker's Lantedor.Serialization SerializationHelper: binary write/read of
// primitives on BinaryWriter/BinaryReader (each Deserialize reads back exactly what its Serialize
// wrote, nulls included), and XML (de)serialization through XmlSerializer.
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Lantedor.Serialization
{
    public static partial class SerializationHelper
    {
        public static void SerializeString(this BinaryWriter stream, string value)
        {
            stream.Write(value != null);
            if (value != null)
                stream.Write(value);
        }

        public static string DeserializeString(this BinaryReader stream)
        {
            return stream.ReadBoolean() ? stream.ReadString() : null;
        }

        public static void SerializeInt32(this BinaryWriter stream, int value)
        {
            stream.Write(value);
        }

        public static int DeserializeInt32(this BinaryReader stream)
        {
            return stream.ReadInt32();
        }

        public static void SerializeDouble(this BinaryWriter stream, double value)
        {
            stream.Write(value);
        }

        public static double DeserializeDouble(this BinaryReader stream)
        {
            return stream.ReadDouble();
        }

        public static void SerializeBoolean(this BinaryWriter stream, bool value)
        {
            stream.Write(value);
        }

        public static bool DeserializeBoolean(this BinaryReader stream)
        {
            return stream.ReadBoolean();
        }

        public static void SerializeNullableBoolean(this BinaryWriter stream, bool? value)
        {
            stream.Write((byte)(value == null ? 0 : value.Value ? 2 : 1));
        }

        public static bool? DeserializeNullableBoolean(this BinaryReader stream)
        {
            var b = stream.ReadByte();
            return b == 0 ? (bool?)null : b == 2;
        }

        public static void SerializeGuid(this BinaryWriter stream, Guid value)
        {
            stream.Write(value.ToByteArray());
        }

        public static Guid DeserializeGuid(this BinaryReader stream)
        {
            return new Guid(stream.ReadBytes(16));
        }

        public static void SerializeDateTime(this BinaryWriter stream, DateTime value)
        {
            stream.Write(value.ToBinary());
        }

        public static DateTime DeserializeDateTime(this BinaryReader stream)
        {
            return DateTime.FromBinary(stream.ReadInt64());
        }

        public static void SerializeByteArray(this BinaryWriter stream, byte[] value)
        {
            // A missing array is written as an empty one, so reading never gives null.
            stream.Write(value != null ? value.Length : 0);
            if (value != null)
                stream.Write(value);
        }

        public static byte[] DeserializeByteArray(this BinaryReader stream)
        {
            return stream.ReadBytes(stream.ReadInt32());
        }

        /// <summary>Reads an object from its XML text, reporting unknown attributes, elements and nodes.</summary>
        public static T Deserialize<T>(string xml, XmlAttributeEventHandler onUnknownAttribute, XmlElementEventHandler onUnknownElement, XmlNodeEventHandler onUnknownNode)
        {
            var serializer = new XmlSerializer(typeof(T));
            if (onUnknownAttribute != null) serializer.UnknownAttribute += onUnknownAttribute;
            if (onUnknownElement != null) serializer.UnknownElement += onUnknownElement;
            if (onUnknownNode != null) serializer.UnknownNode += onUnknownNode;
            using (var reader = new StringReader(xml))
            {
                return (T)serializer.Deserialize(reader);
            }
        }

        public static T Deserialize<T>(string xml)
        {
            return Deserialize<T>(xml, null, null, null);
        }

        /// <summary>Writes an object as XML with no namespace declarations and no indentation.</summary>
        public static string SerializeToCompactXml(object value, Type type, bool omitXmlDeclaration)
        {
            var serializer = new XmlSerializer(type);
            var ns = new XmlSerializerNamespaces();
            ns.Add(string.Empty, string.Empty);
            var builder = new StringBuilder();
            var settings = new XmlWriterSettings { OmitXmlDeclaration = omitXmlDeclaration, Indent = false };
            using (var writer = XmlWriter.Create(builder, settings))
            {
                serializer.Serialize(writer, value, ns);
            }
            return builder.ToString();
        }
    }
}
