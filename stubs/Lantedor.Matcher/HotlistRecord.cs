// Stand-in for the maker's Lantedor.Matcher.Strategies.Simple hotlist record: a plate, its state,
// its category and a list of key/value attributes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lantedor.Matcher.Strategies.Simple
{
    [Serializable]
    public partial class HotlistRecordAttribute
    {
        public HotlistRecordAttribute()
        {
        }

        public HotlistRecordAttribute(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; set; }

        public string Value { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as HotlistRecordAttribute;
            return other != null && other.Key == Key && other.Value == Value;
        }

        public override int GetHashCode()
        {
            return (Key ?? string.Empty).GetHashCode() ^ (Value ?? string.Empty).GetHashCode();
        }

        /// <summary>The attribute as the record texts hold it: key=value.</summary>
        public override string ToString()
        {
            return Key + "=" + Value;
        }
    }

    [Serializable]
    public partial class HotlistRecord
    {
        private readonly List<HotlistRecordAttribute> m_attributes = new List<HotlistRecordAttribute>();

        public HotlistRecord()
        {
        }

        public HotlistRecord(string plateNumber, string plateState, string category, IEnumerable<HotlistRecordAttribute> attributes = null)
        {
            PlateNumber = plateNumber;
            PlateState = plateState;
            Category = category;
            if (attributes != null)
                m_attributes.AddRange(attributes);
        }

        public string PlateNumber { get; set; }

        public string PlateState { get; set; }

        public string Category { get; set; }

        public IList<HotlistRecordAttribute> Attributes
        {
            get { return m_attributes; }
        }

        public void AppendPlateNumber(string text)
        {
            PlateNumber += text;
        }

        /// <summary>The attribute with this key (keys compare without case), or null.</summary>
        public HotlistRecordAttribute GetAttributeByKey(string key)
        {
            return m_attributes.FirstOrDefault(a => string.Equals(a.Key, key, StringComparison.OrdinalIgnoreCase));
        }

        public bool HasAttribute(string key)
        {
            return GetAttributeByKey(key) != null;
        }

        public void AddOrReplaceAttribute(HotlistRecordAttribute attribute)
        {
            RemoveAttribute(attribute.Key);
            m_attributes.Add(attribute);
        }

        public bool RemoveAttribute(string key)
        {
            return m_attributes.RemoveAll(a => string.Equals(a.Key, key, StringComparison.OrdinalIgnoreCase)) > 0;
        }

        public override bool Equals(object obj)
        {
            var other = obj as HotlistRecord;
            return other != null && other.PlateNumber == PlateNumber && other.PlateState == PlateState
                   && other.Category == Category && other.m_attributes.SequenceEqual(m_attributes);
        }

        public override int GetHashCode()
        {
            return (PlateNumber ?? string.Empty).GetHashCode() ^ (PlateState ?? string.Empty).GetHashCode();
        }

        public override string ToString()
        {
            return PlateNumber + " " + PlateState + " " + Category;
        }
    }
}
