// Stand-in for the maker's Lantedor.Matcher.Strategies.Simple hotlist record, the members the
// matching engine uses: the record's character set, its attributes read by key or enumerated, the
// plate order of sorted lists (plate, then state) and the date format of date attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Lantedor.Matcher.Strategies.Simple
{
    public partial class HotlistRecordAttribute
    {
        public HotlistRecordAttribute(string key, string value, string dateFormat)
            : this(key, value)
        {
            DateFormat = dateFormat;
        }

        /// <summary>The format of a date value ("yyyy-MM-dd"); empty for other values.</summary>
        public string DateFormat { get; set; }
    }

    public partial class HotlistRecord : IEnumerable<HotlistRecordAttribute>, IComparable<HotlistRecord>
    {
        public HotlistRecord(string plateNumber, string plateState, string category, IEnumerable<HotlistRecordAttribute> attributes,
            bool isEncrypted, MatcherCharacterSet characterSet)
            : this(plateNumber, plateState, category, attributes)
        {
            CharacterSet = characterSet;
        }

        public MatcherCharacterSet CharacterSet { get; set; }

        /// <summary>The number of attributes.</summary>
        public int Count
        {
            get { return m_attributes.Count; }
        }

        /// <summary>The value of the attribute with this key, or null.</summary>
        public string this[string key]
        {
            get
            {
                var attribute = GetAttributeByKey(key);
                return attribute == null ? null : attribute.Value;
            }
        }

        /// <summary>Plate first, then state, ordinal: the order of a sorted plate list.</summary>
        public int CompareTo(HotlistRecord other)
        {
            if (other == null)
            {
                return 1;
            }

            var result = string.CompareOrdinal(PlateNumber, other.PlateNumber);
            return result != 0 ? result : string.CompareOrdinal(PlateState ?? string.Empty, other.PlateState ?? string.Empty);
        }

        /// <summary>Enumerates a copy, so attributes can be removed while enumerating.</summary>
        public IEnumerator<HotlistRecordAttribute> GetEnumerator()
        {
            return m_attributes.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
