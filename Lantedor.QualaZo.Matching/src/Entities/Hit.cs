using System;
using System.Collections.Generic;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.Matcher.Strategies.Simple;

namespace Lantedor.QualaZo.Matching.Entities
{
    /// <summary>
    /// Hit represents the encapsulation of a Vehicle event that has been matched along with the hotlist entry.
    /// </summary>
    public abstract class Hit
    {
        /// <summary>
        /// Get or sets the muted flag.
        /// </summary>
        public bool IsMuted { get; set; }

        /// <summary>
        ///  Gets or sets the highest priority plate that triggered this Hit.
        /// </summary>
        public MatchedPlate MatchedPlate { get; private set; }

        /// <summary>
        /// Gets the list of lower priority plates that also verified in the same hit object.
        /// </summary>
        public List<MatchedPlate> OtherMatchedPlates { get; private set; } 

        /// <summary>
        /// Gets Plate read by ALPR.
        /// </summary>
        public Vehicle Read { get; private set; }

        /// <summary>
        /// Gets the local time when the hit was generated.
        /// </summary>
        public DateTime Timestamp { get; private set; }

        /// <summary>
        /// Timestamp uses local time at construction, and OtherMatchedPlates always starts as an
        /// empty list.
        /// </summary>
        protected Hit(Vehicle read, MatchedPlate matchedPlate)
        {
            Read = read;
            MatchedPlate = matchedPlate;
            Timestamp = DateTime.Now;
            OtherMatchedPlates = new List<MatchedPlate>();
        }

        /// <summary>
        ///     Converts this instance to a legacy hit.
        /// </summary>
        /// <returns>
        ///     Returns the legacy hit representation when possible, otherwise returns null.
        /// </returns>
        public virtual Lantedor.QualaZo.Common.Entities.Hit ToLegacyHit()
        {
            return null;
        }

        /// <summary>
        /// Copies every record attribute into the hit; an attribute that has a date format is typed
        /// as DateTime, otherwise as string.
        /// </summary>
        protected static HitRecord ConvertHotlistRecordToHitRecord(HotlistRecord record, HitType hitType)
        {
            var hitInformation = new List<RecordAttribute>();

            foreach (var hotlistRecordAttribute in record)
            {
                var type = ExtractAttributeValueType(hotlistRecordAttribute);
                hitInformation.Add(new RecordAttribute(hotlistRecordAttribute.Key, hotlistRecordAttribute.Value, hotlistRecordAttribute.DateFormat, type));
            }

            // The plate number is passed for both of the first two arguments.
            return new HitRecord(record.PlateNumber, record.PlateNumber, record.PlateState, record.Category, hitInformation, hitType);
        }

        private static Type ExtractAttributeValueType(HotlistRecordAttribute attribute)
        {
            return string.IsNullOrWhiteSpace(attribute.DateFormat) ? typeof(string) : typeof(DateTime);
        }
    }
}
