/*
 * Holds one permit list's settings and reads and writes them as XML through SerializationHelper. A
 * new list starts with a text parser that carries the default permit attributes, and with dark
 * green as its colour. The colour is written to XML as an ARGB hex string. Clone, Equals and
 * GetHashCode use only the name, the colour and the parser.
 */
#region

using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Lantedor.Matcher.Strategies.Simple;
using Lantedor.Serialization;

#endregion

namespace Lantedor.QualaZo.Common.Services.Xml
{
    /// <summary>
    /// Class used for the serialization of one permit list.
    /// </summary>
    [Serializable, XmlBackwardCompatibilityCheck]
    public class PermitList : ICloneable
    {
        public static readonly Color DefaultColor = Color.DarkGreen;

        public PermitList()
        {
            // The parser gets the permit defaults, not the hotlist defaults that Hotlist uses.
            TextParser = new TextParser();
            TextParser.CreateDefaultPermitAttributes();
            Color = DefaultColor;
        }

        /// <summary>
        /// Gives #006400 for the DarkGreen default: red, green and blue in lowercase hex, with no
        /// alpha.
        /// </summary>
        public static string DefaultColorString
        {
            get { return $"#{DefaultColor.R:x2}{DefaultColor.G:x2}{DefaultColor.B:x2}"; }
        }

        /// <summary>
        /// Gets or sets the color associated with an perit list element, the
        /// color is used to underline the element when it is encountered.
        /// </summary>
        [XmlIgnore]
        public Color Color { get; set; }

        [XmlElement("Color")]
        public string ColorComponents
        {
            get
            {
                return $"{Color.A:x2}{Color.R:x2}{Color.G:x2}{Color.B:x2}";
            }
            set
            {
                // Parses the same way as Hotlist: the result is Transparent unless the value holds
                // eight hex digits. Character pairs 0-1, 2-3, 4-5 and 6-7 then become A, R, G and
                // B, so ff006400 restores the opaque default.
                var color = Color.Transparent;
                if (value != null && Regex.IsMatch(value, "[0-9A-Fa-f]{8}"))
                {
                    color = Color.FromArgb(
                        int.Parse(value.Substring(0, 2), System.Globalization.NumberStyles.HexNumber),
                        int.Parse(value.Substring(2, 2), System.Globalization.NumberStyles.HexNumber),
                        int.Parse(value.Substring(4, 2), System.Globalization.NumberStyles.HexNumber),
                        int.Parse(value.Substring(6, 2), System.Globalization.NumberStyles.HexNumber));
                }
                Color = color;
            }
        }

        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the directory of the import source file.
        /// </summary>
        public string SourcePath { get; set; }

        /// <summary>
        /// Gets or sets the directory of the translation template.
        /// </summary>
        public string TemplatePath { get; set; }

        /// <summary>
        /// The attributes defining the text parsing strategy.
        /// </summary>
        public TextParser TextParser { get; set; }

        public static PermitList Deserialize(string xml)
        {
            // Unknown XML reported through the three empty handlers below is ignored.
            return SerializationHelper.Deserialize<PermitList>(xml, OnUnknownAttribute, OnUnknownElement, OnUnknownNode);
        }

        private static void OnUnknownAttribute(object sender, XmlAttributeEventArgs e) { }
        private static void OnUnknownElement(object sender, XmlElementEventArgs e) { }
        private static void OnUnknownNode(object sender, XmlNodeEventArgs e) { }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>The clone.</returns>
        public object Clone()
        {
            // Only Color, Name and a cloned TextParser reach the copy; both paths stay null. The
            // result is typed object to satisfy ICloneable, so callers must cast it.
            var clone = new PermitList { Color = Color, Name = Name, TextParser = (TextParser)TextParser.Clone() };

            return clone;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The check requires the exact type, so a subclass instance never equals a PermitList.
            if (obj.GetType() != typeof(PermitList))
            {
                return false;
            }

            return Equals((PermitList)obj);
        }

        public bool Equals(PermitList other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // TextParser and Name are compared with static object.Equals, which treats two nulls
            // as equal. The source and template paths are not compared.
            return Equals(other.TextParser, TextParser) && other.Color.Equals(Color) && Equals(other.Name, Name);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Hashes the same three fields that Equals compares, so equal lists hash alike.
                // The unchecked block lets the 397 multiplications wrap.
                var result = TextParser != null ? TextParser.GetHashCode() : 0;
                result = (result * 397) ^ Color.GetHashCode();
                result = (result * 397) ^ (Name != null ? Name.GetHashCode() : 0);
                return result;
            }
        }

        /// <summary> Method to create a string using this instance.</summary>
        /// <returns>The serialized representation of this instance.</returns>
        public string Serialize() { return SerializationHelper.SerializeToCompactXml(this, typeof(PermitList), true); }
    }
}
