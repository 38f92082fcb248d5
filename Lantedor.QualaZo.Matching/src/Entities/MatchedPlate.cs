using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Configuration;
using Lantedor.Matcher;
using Lantedor.Matcher.Strategies.Simple;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace Lantedor.QualaZo.Matching.Entities
{
    /// <summary>
    /// Encapsulate a hotlist match result.
    /// </summary>
    public class MatchedPlate
    {
        /// <summary>
        /// May be null; the getters below then return empty strings or -1.
        /// </summary>
        private readonly HotlistRecord m_hotlistRecord;

        public const string ClosestPlateNumberMetadataKey = "hide_ClosestMatchPlateNumber";
        public const string ClosestPlateStateMetadataKey = "hide_ClosestMatchPlateState";

        /// <summary>
        /// Category.
        /// </summary>
        public string Category 
        { 
            get 
            {
                if (m_hotlistRecord != null)
                {
                    return m_hotlistRecord.Category;
                }
                return string.Empty;
            } 
        }

        /// <summary>
        ///     Gets the character set used to match this hit.
        /// </summary>
        public MatcherCharacterSet CharacterSet { get; private set; }

        /// <summary>
        ///     Gets if the hotlist is effective.
        /// </summary>
        public bool IsEffective { get; private set; }

        /// <summary>
        /// Gets the matched plate list identity.
        /// </summary>
        public PlateListIdentity PlateListIdentity { get; private set; }

        /// <summary>
        /// Gets the matched plate list schema.
        /// </summary>
        public PlateListSchema PlateListSchema { get; private set; }

        /// <summary>
        /// Gets the matched plate number.
        /// </summary>
        public string PlateNumber
        {
            get
            {
                if (m_hotlistRecord != null)
                {
                    return m_hotlistRecord.PlateNumber;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the matched plate state.
        /// </summary>
        public string PlateState
        {
            get
            {
                if (m_hotlistRecord != null)
                {
                    return m_hotlistRecord.PlateState;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the matched plate priority encoded into the plate list. Otherwise return -1.
        /// </summary>
        public int Priority
        {
            get
            {
                // -1 means no "hitpriority" attribute; a value that is not an integer makes
                // Convert.ToInt32 throw.
                var priority = -1;
                if (m_hotlistRecord != null)
                {
                    HotlistRecordAttribute priorityAttribute = m_hotlistRecord.GetAttributeByKey("hitpriority");
                    if (priorityAttribute != null)
                    {
                        priority = Convert.ToInt32(priorityAttribute.Value);
                    }
                }
                return priority;
            }
        }

        internal HotlistRecord LegacyHotlistRecord { get { return m_hotlistRecord; } }

        private IEnumerable<KeyValuePair<string, string>> Attributes
        {
            get
            {
                Dictionary<string, string> hotlistDatas = new Dictionary<string, string>();
                if (m_hotlistRecord != null)
                {
                    // Dictionary.Add throws if two attributes share a key.
                    var attributes = new List<HotlistRecordAttribute>(m_hotlistRecord);
                    foreach (var attribute in attributes)
                    {
                        hotlistDatas.Add(attribute.Key, attribute.Value);
                    }
                }

                return hotlistDatas;
            }
        }

        public MatchedPlate(HotlistRecord hotlistRecord, PlateListIdentity plateListIdentity, PlateListSchema plateListSchema, MatcherCharacterSet characterSet)
        {
            m_hotlistRecord = hotlistRecord;
            PlateListIdentity = plateListIdentity;
            PlateListSchema = plateListSchema;
            CharacterSet = characterSet;

            // Effectiveness is worked out once, at construction, against the clock at that moment,
            // and does not change as time passes.
            IsEffective = IsRecordEffective(m_hotlistRecord);
        }

        /// <summary>
        /// Copies information back from the hotlist to the vehicle read.
        /// </summary>
        public static bool CopyAttributesToRead(MatchedPlate matchedPlate, Vehicle read)
        {
            var modified = false;
            var currentAttributes = read.Attributes.GetAttributes();

            // Propagate the hotlist attributes to the LPR event.
            foreach (var attribute in matchedPlate.Attributes)
            {
                var additionalAttribute = new RecordAttribute(attribute.Key, attribute.Value);
                // Skipped when the read already holds an equal attribute, so the result is true
                // only when something was actually added or replaced.
                if (currentAttributes.Contains(additionalAttribute))
                {
                    continue;
                }

                // Force exact match does not work with attributes unless the attribute matches the license plate text exactly
                if (SettingsManager.SettingsForceExactMatch &&
                    additionalAttribute.Key == "PermitID" &&
                    matchedPlate.PlateNumber != read.PlateNumber)
                {
                    continue;
                }

                read.AddOrReplaceAttribute(additionalAttribute);
                modified = true;
            }

            return modified;
        }

        public void AddAttribute(HotlistRecordAttribute attribute)
        {
            // Throws NullReferenceException when there is no record.
            m_hotlistRecord.AddOrReplaceAttribute(attribute);
        }

        public string GetAttributeValue(string attributeKey)
        {
            if (m_hotlistRecord != null)
            {
                return m_hotlistRecord[attributeKey];
            }
            return string.Empty;
        }

        public bool HasAttribute(string attributeKey)
        {
            return m_hotlistRecord != null && m_hotlistRecord.HasAttribute(attributeKey);
        }

        /// <summary>
        /// Merges matchedPlate information into the calling object's information.
        /// </summary>
        /// <remarks>
        /// This only works if the matched plate and the calling object have the same plate number.
        /// </remarks>
        public void MergeCategory(MatchedPlate matchedPlate)
        {
            // Only record the first category match, do not propagate further.
            if (this is NullMatchedPlate)
            {
                return;
            }

            // Only merge if the matched plate has actually matched something.
            if (matchedPlate.m_hotlistRecord == null)
            {
                return;
            }

            // Appends categories, e.g. "Stolen" merged with "Wanted" gives "Stolen, Wanted"; each
            // further merge appends again.
            m_hotlistRecord.Category += ", " + matchedPlate.m_hotlistRecord.Category;
        }

        public bool TryGetAttributeValue(string attributeKey, out string value)
        {
            value = null;
            if (m_hotlistRecord == null || attributeKey == null || !m_hotlistRecord.HasAttribute(attributeKey))
            {
                return false;
            }

            value = m_hotlistRecord[attributeKey];
            return true;
        }

        private DateTime ExtractDate(HotlistRecord record, string attributeKey, DateTime defaultValue)
        {
            if (record == null || string.IsNullOrEmpty(attributeKey))
            {
                return defaultValue;
            }

            var attribute = record.GetAttributeByKey(attributeKey);
            // The default is used when the value or the date format is missing, or when parsing
            // fails.
            if (attribute != null && !String.IsNullOrEmpty(attribute.Value) && !String.IsNullOrEmpty(attribute.DateFormat))
            {
                try
                {
                    return DateTime.ParseExact(attribute.Value, attribute.DateFormat, CultureInfo.InvariantCulture);
                }
                catch (FormatException)
                {
                    Logger.Matching.TraceEvent(TraceEventType.Error, 0,
                        "[{0} {1}] Attribute {2} does not represent a valid date ({3}) or the format ({4}) is incorrect.",
                        PlateListIdentity.Type, PlateListSchema.Name, attributeKey, attribute.Value,
                        attribute.DateFormat);
                }
            }

            return defaultValue;
        }

        private bool IsRecordEffective(HotlistRecord record)
        {
            if (record == null)
            {
                return false;
            }
            
            // A missing start date means effective from the earliest date, and a missing expiry
            // date means it never expires; both ends count as effective.
            var effectiveDate = ExtractDate(record, "EffectiveDate", DateTime.MinValue);
            var expiryDate = ExtractDate(record, "ExpiryDate", DateTime.MaxValue);
            var now = DateTime.Now;

            return effectiveDate <= now && now <= expiryDate;
        }
    }
}
