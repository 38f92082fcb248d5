/*
 * Describes one hotlist's settings and converts them to and from XML through SerializationHelper.
 * A new instance gets a text parser with the default hotlist attributes and the default red
 * colour. Color is kept out of the XML and written instead as an eight-digit ARGB hex string under
 * the Color element. Clone, Equals and GetHashCode all work on the same set of fields, with the
 * text parser cloned and compared as a whole. Adding a setting means updating all three.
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
    /// Class used for the serialization of an hotlist file.
    /// </summary>
    [Serializable, XmlBackwardCompatibilityCheck]
    public class Hotlist
    {
        public static readonly Color DefaultColor = Color.Red;

        /// <summary>
        /// Initializes a new instance of the class.
        /// Create most attributes.
        /// </summary>
        public Hotlist()
        {
            // The parser must exist before CreateDefaultHotlistAttributes can be called on it.
            TextParser = new TextParser();
            TextParser.CreateDefaultHotlistAttributes();
            Color = DefaultColor;
            OverridePrivacy = false;
        }
        /// <summary>
        /// Formats the default colour as #RRGGBB in lowercase hex with no alpha byte, so Color.Red
        /// gives #ff0000.
        /// </summary>
        public static string DefaultColorString
        {
            get { return $"#{DefaultColor.R:x2}{DefaultColor.G:x2}{DefaultColor.B:x2}"; }
        }

        /// <summary>
        /// Gets or sets the color associated with an hotlist element, the
        /// color is used to underline the element when it is encountered.
        /// </summary>
        [XmlIgnore]
        public Color Color { get; set; }

        /// <summary>
        /// Stands in for Color in the XML, written as AARRGGBB in lowercase hex; opaque red gives
        /// ffff0000.
        /// </summary>
        [XmlElement("Color")]
        public string ColorComponents
        {
            get
            {
                return $"{Color.A:x2}{Color.R:x2}{Color.G:x2}{Color.B:x2}";
            }
            set
            {
                // The colour falls back to Color.Transparent when the value is null or holds no
                // run of eight hex digits. Otherwise the first eight characters are read in pairs
                // as alpha, red, green and blue. For example, 80FF0000 gives red with A=128.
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

        /// <summary>
        /// Gets or sets the email address where notifications will be sent.
        /// </summary>
        public string EmailNotificationAddress { get; set; }

        /// <summary>
        /// Gets or sets GUID of the entity associates with the hotlist
        /// </summary>
        public Guid EntityGuid { get; set; }

        /// <summary>
        /// Gets or sets the hit priority related to the hotlist.
        /// </summary>
        public uint HitPriority { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether an hit is covert. A covert hit will be discard even though
        /// it is in the hotlist and displayed as pass.
        /// </summary>
        public bool IsCovert { get; set; }

        /// <summary>
        /// Gets or sets the directory of the import source file.
        /// </summary>
        public string SourcePath { get; set; }

        /// <summary>
        /// Gets or sets the directory of the translation template.
        /// </summary>
        public string TemplatePath { get; set; }

        /// <summary>
        /// Gets or sets the Hotlist name.
        /// </summary>
        public string Name { get; set; }

        public bool OverridePrivacy { get; set; }

        /// <summary>
        /// Gets or sets the sound that will be played when an hit is encountered.
        /// </summary>
        public string SoundFile { get; set; }

        /// <summary>
        /// The attributes defining the text parsing strategy.
        /// </summary>
        public TextParser TextParser { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to use wildcards or not.
        /// </summary>
        public bool UseWildcards { get; set; }

        public static Hotlist Deserialize(string xml)
        {
            // The three handlers passed here have empty bodies. Any unknown attribute, element or
            // node reported through them is therefore ignored.
            return SerializationHelper.Deserialize<Hotlist>(xml, OnUnknownAttribute, OnUnknownElement, OnUnknownNode);
        }

        private static void OnUnknownAttribute(object sender, XmlAttributeEventArgs e) { }
        private static void OnUnknownElement(object sender, XmlElementEventArgs e) { }
        private static void OnUnknownNode(object sender, XmlNodeEventArgs e) { }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>The clone.</returns>
        public Hotlist Clone()
        {
            // The TextParser is cloned rather than shared, so editing the copy's parser leaves
            // this instance untouched. Color is a struct and is copied by the assignment.
            // SourcePath and TemplatePath keep their defaults in the copy.
            return new Hotlist
            {
                EmailNotificationAddress = EmailNotificationAddress,
                Color = Color,
                HitPriority = HitPriority,
                IsCovert = IsCovert,
                SoundFile = SoundFile,
                Name = Name,
                EntityGuid = EntityGuid,
                TextParser = (TextParser)TextParser.Clone(),
                UseWildcards = UseWildcards,
                OverridePrivacy = OverridePrivacy
            };
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.
        /// </returns>
        /// <param name="other">An object to compare with this object.</param>
        public bool Equals(Hotlist other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Strings and the parser are compared with static object.Equals, so two nulls count as
            // equal. SourcePath and TemplatePath are not compared, so hotlists that differ only in
            // those paths are equal.
            return Equals(other.EmailNotificationAddress, EmailNotificationAddress)
                   && other.Color.Equals(Color) &&
                   other.HitPriority == HitPriority
                   && other.IsCovert.Equals(IsCovert)
                   && Equals(other.SoundFile, SoundFile)
                   && Equals(other.Name, Name)
                   && other.EntityGuid.Equals(EntityGuid)
                   && Equals(other.TextParser, TextParser)
                   && other.UseWildcards.Equals(UseWildcards)
                   && other.OverridePrivacy == OverridePrivacy;
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj">The object to compare with the current object. </param>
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

            // The check requires the exact type, so a subclass instance never equals a Hotlist,
            // which keeps equality symmetric.
            if (obj.GetType() != typeof(Hotlist))
            {
                return false;
            }

            return Equals((Hotlist)obj);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            unchecked
            {
                // Combines the same fields that Equals compares: each step multiplies by 397 and
                // XORs in the next hash. Null strings and a null parser contribute 0. The
                // unchecked block lets the multiplications wrap instead of throwing in a checked
                // build.
                var result = EmailNotificationAddress != null ? EmailNotificationAddress.GetHashCode() : 0;
                result = (result * 397) ^ Color.GetHashCode();
                result = (result * 397) ^ HitPriority.GetHashCode();
                result = (result * 397) ^ IsCovert.GetHashCode();
                result = (result * 397) ^ (SoundFile != null ? SoundFile.GetHashCode() : 0);
                result = (result * 397) ^ (Name != null ? Name.GetHashCode() : 0);
                result = (result * 397) ^ EntityGuid.GetHashCode();
                result = (result * 397) ^ (TextParser != null ? TextParser.GetHashCode() : 0);
                result = (result * 397) ^ UseWildcards.GetHashCode();
                result = (result * 397) ^ OverridePrivacy.GetHashCode();
                return result;
            }
        }

        /// <summary> Method to create a string using this instance.</summary>
        /// <returns>The serialized representation of this instance.</returns>
        public string Serialize() { return SerializationHelper.SerializeToCompactXml(this, typeof(Hotlist), true); }
    }
}
