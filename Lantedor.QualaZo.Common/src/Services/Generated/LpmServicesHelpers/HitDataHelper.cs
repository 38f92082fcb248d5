using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Xml.Linq;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.Serialization;

namespace Lantedor.QualaZo.Common.Services.Generated.LpmServicesHelpers
{
    /// <summary>
    /// Helpers class for Platform owned code HitData that extend HitData from generated proxy: HitData.cs
    /// </summary>
    public static class HitDataHelper
    {
        public const string AcceptedReasonAttributeName = "AcceptedReason";
        public const string AttributeNameAttribute = "name";
        public const string AttributesAttributeElement = "Attribute";
        public const string AttributesRootElement = "Attributes";
        private const char BiggestControlCharacter = (char)0x1f;
        public const string CategoryAttributeName = "Category";
        public const string ConfidenceAttributeName = "Confidence";
        public const string MatchPlateAttributeName = "MatchPlate";
        public const string MultipleHitAttributeName = "MultipleHit";
        public const string PermitIdAttributeName = "PermitId";
        public const string PlateStateAttributeName = "PlateState";
        public const string Read1FromStreetAttributeName = "Read1FromStreetName";
        public const string Read1ToStreetAttributeName = "Read1ToStreetName";
        public const string Read2FromStreetAttributeName = "Read2FromStreetName";
        public const string Read2ToStreetAttributeName = "Read2ToStreetName";
        public const string ReportAttributeName = "Report";
        public const string VehicleTypeAttributeName = "VehicleType";

        /// <summary>
        /// Decode a HitData from a stream
        /// </summary>
        public static void Deserialize(this HitData hitData, BinaryReader stream)
        {
            // Fields are read in exactly the order Serialize writes them; any change to one method
            // must be mirrored in the other or every later field is misread.
            hitData.HitId = stream.DeserializeGuid();
            hitData.HitType = (HitType)stream.DeserializeInt32();
            hitData.HitUserAction = (HitUserAction)stream.DeserializeInt32();
            hitData.RuleId = stream.DeserializeGuid();
            hitData.TimestampUtc = stream.DeserializeDateTime();
            hitData.RejectReason = stream.DeserializeString();
            hitData.AttributesXml = stream.DeserializeString();
            hitData.DisplayPlateNumber = stream.DeserializeString();
            // Nullable, so it carries its own presence marker and may come back null.
            hitData.HasValidWatermark = stream.DeserializeNullableBoolean();
            hitData.Read1 = new PatrollerReadData();
            // Read1 is always present on the stream, so it is always allocated here.
            hitData.Read1.Deserialize(stream);

            // A boolean flag written by Serialize says whether Read2 follows; when false, Read2 is
            // left as it was.
            if (stream.DeserializeBoolean())
            {
                hitData.Read2 = new PatrollerReadData();
                hitData.Read2.Deserialize(stream);
            }
        }

        /// <summary>
        /// Returns the text of the first child whose "name" attribute matches, ignoring case. Null
        /// XML or no match gives an empty string. The element name is not checked, so any child
        /// element with a matching name attribute counts.
        /// </summary>
        public static string GetAttributeValueByName(this string attributesXml, string attributeName)
        {
            if (attributesXml != null)
            {
                // Throws if the string is not well-formed XML, including when it is empty.
                var callXmlRoot = XElement.Parse(attributesXml);

                foreach (var element in callXmlRoot.Elements())
                {
                    var readAttr = element.Attribute(AttributeNameAttribute);
                    if (readAttr != null && String.Equals(readAttr.Value, attributeName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return element.Value;
                    }
                }
            }

            return String.Empty;
        }

        /// <summary>
        /// Encode the current data into a stream
        /// </summary>
        public static void Serialize(this HitData hitData, BinaryWriter stream)
        {
            stream.SerializeGuid(hitData.HitId);
            stream.SerializeInt32((int)hitData.HitType);
            stream.SerializeInt32((int)hitData.HitUserAction);
            stream.SerializeGuid(hitData.RuleId);
            stream.SerializeDateTime(hitData.TimestampUtc);
            stream.SerializeString(hitData.RejectReason);
            stream.SerializeString(hitData.AttributesXml);
            stream.SerializeString(hitData.DisplayPlateNumber);
            stream.SerializeNullableBoolean(hitData.HasValidWatermark);
            // Read1 has no presence flag, so a null Read1 throws here instead of being written.
            hitData.Read1.Serialize(stream);
            // Presence flag for Read2, read back by Deserialize to decide whether a second read
            // follows.
            stream.SerializeBoolean(hitData.Read2 != null);
            if (hitData.Read2 != null)
                hitData.Read2.Serialize(stream);
        }

        /// <summary>
        /// Set the hit attribute with the given name to the given value.
        /// </summary>
        public static void SetAttribute(this HitData hitData, string name, string value)
        {
            // An empty name or the literal "State Name" is ignored and leaves the XML untouched.
            if (string.IsNullOrEmpty(name) || name == "State Name")
            {
                return;
            }
            // A null attribute list starts a fresh "Attributes" root. An empty string is not
            // treated as null and will fail to parse.
            var existingInputElement = hitData.AttributesXml == null ? null : XElement.Parse(hitData.AttributesXml);
            var newInputElement = SetAttribute(existingInputElement, name, value);

            // SetAttribute always returns an element, so in practice the stored string is the
            // serialized XML.
            hitData.AttributesXml = newInputElement == null ? string.Empty : newInputElement.ToString();
        }

        /// <summary>
        /// Sets the specified attribute of the XML element. If the specified element does not exist, it creates one.
        /// </summary>
        /// <param name="inputElement">The output with attributes element.</param>
        /// <param name="name">The name of the attribute</param>
        /// <param name="value">The value of the attribute</param>
        /// <returns>The attributes element holding the attribute</returns>
        public static XElement SetAttribute(XElement inputElement, string name, string value)
        {
            // Check that the inputs are valid in an XML context.
            // Do this locally as we only want to modify the Attribute element
            var encodedName = System.Xml.XmlConvert.EncodeName(name) ?? "";
            // Characters that are not legal in XML become "_xHHHH_" using their four-digit hex
            // code; markup characters are left for the XML writer to escape. For example, char 0x01
            // becomes "_x0001_". A null value throws here.
            var escapedSpecialCharactersValue = string.Join("", value.Select(c => System.Xml.XmlConvert.IsXmlChar(c) ? c.ToString() : $"_x{(int)c:X4}_")) ?? "";
            // The change is only logged. The converted name and value are what get stored.
            if (encodedName != name || escapedSpecialCharactersValue != value)
            {
                Diagnostics.MessageManager.This.PostInfo("HitDataHelper", $"Converted ('{name}': '{value}') for XML standards ('{encodedName}': '{escapedSpecialCharactersValue}')");
            }

            if (inputElement == null)
            {
                inputElement = new XElement(AttributesRootElement);
            }

            XElement foundAttribute = null;
            foreach (var element in inputElement.Elements())
            {
                if (element.Name != AttributesAttributeElement)
                    continue;

                var readAttr = element.Attribute(AttributeNameAttribute);
                // Matching uses the encoded name and ignores case, so "report" updates an existing
                // "Report" entry instead of adding a second one.
                if (readAttr != null && String.Equals(readAttr.Value, encodedName, StringComparison.InvariantCultureIgnoreCase))
                {
                    foundAttribute = element;
                    break;
                }
            }

            if (foundAttribute != null)
            {
                // An existing entry keeps its original name casing; only its text is replaced.
                foundAttribute.Value = escapedSpecialCharactersValue;
            }
            else
            {
                var outputElement = new XElement(AttributesAttributeElement, escapedSpecialCharactersValue);
                outputElement.Add(new XAttribute(AttributeNameAttribute, encodedName));
                inputElement.Add(outputElement);
            }

            return inputElement;
        }
    }

}
