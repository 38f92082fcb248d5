using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.Serialization;

namespace Lantedor.QualaZo.Common.Services.Generated.LpmServicesHelpers
{
    /// <summary>
    /// ReadData.Helper class for Platform owned code ReadData that extend ReadData from generated proxy: ReadData.cs
    /// </summary>
    public static class ReadDataHelper
    {
        public const string AttributeCustomFieldAttribute = "customFieldGuid";
        public const string AttributeNameAttribute = "name";

        public const string AttributesAttributeElement = "Attribute";
        public const string AttributesRootElement = "Attributes";

        /// <summary>
        /// Set the analytics attribute with the given name to the given value.
        /// </summary>
        public static void SetAnalyticsInfo(this ReadData readData, string name, string value)
        {
            // The same guard as on hits: an empty name or "State Name" is ignored.
            if (string.IsNullOrEmpty(name) || name == "State Name")
            {
                return;
            }

            var existingInputElement = readData.AnalyticsInfos == null ? null : XElement.Parse(readData.AnalyticsInfos);
            // Passing Guid.Empty makes the lookup go by name instead of by custom-field GUID.
            var newInputElement = SetAttribute(existingInputElement, name, value, Guid.Empty);

            readData.AnalyticsInfos = newInputElement == null ? string.Empty : newInputElement.ToString();
        }

        /// <summary>
        /// Sets the specified attribute of the XML element. If the specified element does not exist, it creates one.
        /// </summary>
        /// <param name="inputElement">The output with attributes element.</param>
        /// <param name="name">The name of the attribute</param>
        /// <param name="value">The value of the attribute</param>
        /// <param name="customFieldGuid">The custom field GUID of the attribute name</param>
        /// <returns>The attributes element holding the attribute</returns>
        public static XElement SetAttribute(XElement inputElement, string name, string value, Guid customFieldGuid)
        {
            if (inputElement == null)
            {
                inputElement = new XElement(ReadDataHelper.AttributesRootElement);
            }

            string attributeElement;
            string stringToSearch;
            // A non-empty GUID means the match is by the customFieldGuid attribute and the name is
            // ignored. Otherwise the match is by name, ignoring case.
            if (customFieldGuid != Guid.Empty)
            {
                stringToSearch = customFieldGuid.ToString();
                attributeElement = ReadDataHelper.AttributeCustomFieldAttribute;
            }
            else
            {
                stringToSearch = name;
                attributeElement = ReadDataHelper.AttributeNameAttribute;
            }

            // Find the element with matching custom field or name.
            var customFieldElement = inputElement
                .Elements()
                .Where(attribute => attribute.Name == ReadDataHelper.AttributesAttributeElement)
                .Select(attribute => new { attribute, customFieldAttribute = attribute.Attribute(attributeElement) })
                .Where(a => a.customFieldAttribute != null && string.Compare(a.customFieldAttribute.Value, stringToSearch, StringComparison.OrdinalIgnoreCase) == 0)
				.Select(a => a.attribute)
                .FirstOrDefault();

            if (customFieldElement != null)
            {
                // Unlike the hit version, neither name nor value is encoded here, so they are
                // stored as given.
                customFieldElement.Value = value;
            }
            else
            {
                //none was found, adding new element.
                var outputElement = new XElement(ReadDataHelper.AttributesAttributeElement, value);
                outputElement.Add(new XAttribute(ReadDataHelper.AttributeNameAttribute, name));
                // New entries always carry customFieldGuid, with the all-zero GUID when matching
                // by name.
                outputElement.Add(new XAttribute(ReadDataHelper.AttributeCustomFieldAttribute, customFieldGuid.ToString()));
                inputElement.Add(outputElement);
            }

            return inputElement;
        }

        /// <summary>
        /// Decode a ReadData from a stream
        /// </summary>
        public static void Deserialize(this ReadData readData, BinaryReader stream)
        {
            readData.ReadId = stream.DeserializeGuid();
            readData.TimestampUtc = stream.DeserializeDateTime();
            readData.X = stream.DeserializeDouble();
            readData.Y = stream.DeserializeDouble();
            readData.SnappedX = stream.DeserializeDouble();
            readData.SnappedY = stream.DeserializeDouble();
            readData.PlateNumber = stream.DeserializeString();
            readData.State = stream.DeserializeString();
            // Image byte arrays are kept as read; ReadData itself does not turn an empty array
            // into null.
            readData.LprImage = stream.DeserializeByteArray();
            readData.ContextImage = stream.DeserializeByteArray();
            readData.HasValidWatermark = stream.DeserializeNullableBoolean();
            readData.AnalyticsInfos = stream.DeserializeString();
        }

        /// <summary>
        /// Encode the current data into a stream
        /// </summary>
        public static void Serialize(this ReadData readData, BinaryWriter stream)
        {
            stream.SerializeGuid(readData.ReadId);
            stream.SerializeDateTime(readData.TimestampUtc);
            stream.SerializeDouble(readData.X);
            stream.SerializeDouble(readData.Y);
            stream.SerializeDouble(readData.SnappedX);
            stream.SerializeDouble(readData.SnappedY);
            stream.SerializeString(readData.PlateNumber);
            stream.SerializeString(readData.State);
            stream.SerializeByteArray(readData.LprImage);
            stream.SerializeByteArray(readData.ContextImage);
            stream.SerializeNullableBoolean(readData.HasValidWatermark);
            stream.SerializeString(readData.AnalyticsInfos);
        }
    }
}
