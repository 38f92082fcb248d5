using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Lantedor.Serialization;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// Class that represent a record attribute.
    /// </summary>
    [Serializable]
    public class RecordAttribute
    {
        #region Constants

        /// <summary>
        /// Attribute key prefix to mark attribute as transient (not saved).
        /// </summary>
        private const string TransientAttributePrefix = "transient_";

        #endregion

        #region Properties

        /// <summary>
        /// Returns true if the value shouldn't be kept between sessions.
        /// </summary>
        public bool IsTransient { get { return Key != null && Key.Contains(TransientAttributePrefix); } }

        /// <summary>
        /// Gets or sets the key of the record attribute.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Gets or sets the value of the record attribute.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the record attribute value's format.
        /// </summary>
        [XmlIgnore]
        public string ValueFormat { get; set; }

        /// <summary>
        /// Gets or sets the record attribute value's type.
        /// </summary>
        [XmlIgnore]
        public Type ValueType { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public RecordAttribute() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="RecordAttribute"/> class.
        /// </summary>
        /// <param name="key">The record attribute key.</param>
        /// <param name="value">The record attribute value.</param>
        public RecordAttribute(string key, string value)
            : this(key, value, string.Empty, typeof(string))
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="key">The record attribute key.</param>
        /// <param name="value">The record attribute value.</param>
        /// <param name="valueFormat">The record attribute value's format.</param>
        /// <param name="valueType">The record attribute value's type.</param>
        public RecordAttribute(string key, string value, string valueFormat, Type valueType)
        {
            // Only a non-empty key is trimmed; a null or empty key is stored as given. The value
            // is never trimmed, so equality compares values exactly as supplied.
            Key = string.IsNullOrEmpty(key) ? key : key.Trim();
            Value = value;
            ValueFormat = valueFormat;
            ValueType = valueType;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Converts an array of record attributes to a list of record attributes.
        /// </summary>
        /// <param name="recordAttributes">The array of record attributes to convert.</param>
        /// <returns>The record attributes list.</returns>
        public static List<RecordAttribute> ArrayToList(RecordAttribute[] recordAttributes)
        {
            // A null input array yields an empty list rather than null, so callers can always
            // enumerate the result. Null elements inside the array are copied through unchanged.
            var result = new List<RecordAttribute>();
            if (null == recordAttributes)
            {
                return result;
            }
            foreach (var attribute in recordAttributes)
            {
                result.Add(attribute);
            }
            return result;
        }

        /// <summary>
        /// Deserializes the record attribute from a binary stream.
        /// </summary>
        /// <param name="stream">The binary stream.</param>
        public void Deserialize(BinaryReader stream)
        {
            // Reads key then value, the same order Serialize writes them. ValueFormat and
            // ValueType are not part of the binary form and keep whatever they held before.
            Key = SerializationHelper.DeserializeString(stream);
            Value = SerializationHelper.DeserializeString(stream);
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to be compared.</param>
        /// <returns><c>true</c> if the objects are equal, otherwise <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            // Equality uses only Key and Value; two attributes that differ only in format or type
            // compare equal.
            RecordAttribute anotherRecordAttribute = obj as RecordAttribute;
            return null != anotherRecordAttribute &&
                Key == anotherRecordAttribute.Key &&
                Value == anotherRecordAttribute.Value;
        }

        /// <summary>
        /// Serves as a hash function for this instance.
        /// </summary>
        /// <returns>The hash value of this object instance.</returns>
        public override int GetHashCode()
        {
            // A null Key or Value hashes as 0, since Equals also accepts nulls.
            return (Key?.GetHashCode() ?? 0) ^ (Value?.GetHashCode() ?? 0);
        }

        /// <summary>
        /// Serializes the record attribute to a binary stream.
        /// </summary>
        /// <param name="stream">The binary stream.</param>
        public void Serialize(BinaryWriter stream)
        {
            // Field order here defines the binary layout and must match Deserialize.
            SerializationHelper.SerializeString(stream, Key);
            SerializationHelper.SerializeString(stream, Value);
        }

        /// <summary>
        /// Returns the string representation of this instance.
        /// </summary>
        /// <returns>The string representation of this object instance.</returns>
        public override string ToString()
        {
            // Example: key "plate" with value "ABC123" gives "plate=ABC123".
            return Key + "=" + Value;
        }

        #endregion
    }
}
