/*
 * Converts between HotlistRecord and MatcherRecord by packing plate state, category and attributes
 * into one string of comma-separated key=value pairs. Backslash, comma and equals in attribute
 * text are escaped as \b, \c and \e so the splits on ',' and '=' stay correct, and ToHotlistRecord
 * decodes them again. Date attributes carry their format after a '|'. ToSimpleMatcherRecord
 * carries only the hide_SP attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Lantedor.Matcher;
using Lantedor.Matcher.Entities;
using Lantedor.Matcher.Strategies.Simple;
using Lantedor.Matcher.Text.Encoding;

namespace Lantedor.QualaZo.Matching.Services
{
    internal static class MatcherRecordConverter
    {
        public static readonly Regex AlphaNumericPattern = new Regex(@"^[A-Za-z0-9]", RegexOptions.Compiled);
        public static readonly Regex LowerAlphaPattern = new Regex(@"[^a-z]", RegexOptions.Compiled);

        public static HotlistRecord ToHotlistRecord(MatcherRecord matcherRecord)
        {
            if (matcherRecord is null)
            {
                return null;
            }

            string plateState = string.Empty;
            string plateCategory = string.Empty;
            var attributes = new List<HotlistRecordAttribute>();

            if (null != matcherRecord.ExtraInformation)
            {
                // Decode extra information
                var encodedAttributes = matcherRecord.ExtraInformation.Split(',');
                foreach (var serializedAttribute in encodedAttributes)
                {
                    var keyValue = serializedAttribute.Split('=');
                    // A pair that does not split into exactly two parts on '=' is skipped without
                    // notice.
                    if (keyValue.Length == 2)
                    {
                        if (keyValue[0] == "PlateState")
                        {
                            plateState = keyValue[1];
                        }
                        else if (keyValue[0] == "Category")
                        {
                            plateCategory = keyValue[1];
                        }
                        else
                        {
                            // A value "X|F" becomes value X with date format F. A value with no
                            // '|', or with more than one, is kept whole with the default format.
                            var serializedDateTimeAttribute = keyValue[1].Split('|');
                            string dateFormat = "yyyy-MM-dd";

                            if (serializedDateTimeAttribute.Length == 2)
                            {
                                keyValue[1] = serializedDateTimeAttribute[0];
                                dateFormat = serializedDateTimeAttribute[1];
                            }

                            var key = DecodeString(keyValue[0]);
                            var value = DecodeString(keyValue[1]);

                            attributes.Add(new HotlistRecordAttribute(key, value, dateFormat));
                        }
                    }
                }
            }

            // The record's own State is used when the packed text has no PlateState, or an empty
            // one.
            if (plateState == string.Empty)
            {
                plateState = matcherRecord.State;
            }

            return new HotlistRecord(
                AnsiToUnicodeConverter.AddZeroWidthNonJoiner(matcherRecord.PlateString), 
                plateState, 
                plateCategory, 
                attributes, 
                false, 
                MatcherCharacterSet.Full);
        }

        public static MatcherRecord ToMatcherRecord(HotlistRecord plateListRecord, bool addZeroWidthJoiner)
        {
            if (plateListRecord is null)
            {
                return null;
            }

            var serializedAttributes = new StringBuilder();
            // PlateState is always written first, and Category only when it is non-empty. This
            // keeps the builder non-empty, so the final trim below always has a comma to remove.
            AppendAndEncodePlateState(plateListRecord, serializedAttributes);
            AppendAndEncodePlateCategory(plateListRecord, serializedAttributes);

            foreach (var attribute in plateListRecord)
            {
                var key = attribute.Key;
                var value = attribute.Value;

                // The keys hide_hotlistGuid and hide_SP are written raw. Every other key and value
                // is escaped.
                if (NeedSubstitution(key))
                {
                    key = SubstitutesCharacters(attribute.Key);
                    value = SubstitutesCharacters(attribute.Value);
                }

                // The date check uses the original key, and the '|' and format are added after
                // escaping, so the '|' itself is never escaped.
                if (attribute.Key == "EffectiveDate" || attribute.Key == "ExpiryDate")
                {
                    value = value + '|' + attribute.DateFormat;
                }

                serializedAttributes.Append(key + '=' + value);
                serializedAttributes.Append(",");
            }

            var plateString = plateListRecord.PlateNumber;
            if (addZeroWidthJoiner)
            {
                plateString = AnsiToUnicodeConverter.AddZeroWidthNonJoiner(plateListRecord.PlateNumber);
            }

            // Every pair ends with a comma, and ToString(0, Length - 1) drops the last one.
            return new MatcherRecord(
                plateString,
                plateListRecord.PlateState, 
                serializedAttributes.ToString(0, serializedAttributes.Length - 1)
            );
        }

        public static MatcherRecord ToSimpleMatcherRecord(HotlistRecord plateListRecord, bool addZeroWidthJoiner)
        {
            if (plateListRecord is null)
            {
                return null;
            }

            // Precondition: the record must contain a hide_SP attribute, because its Key and Value
            // are read directly. This attribute is written without escaping and without a trailing
            // comma.
            HotlistRecordAttribute currentAttribute = plateListRecord.GetAttributeByKey("hide_SP");
            var serializedAttributes = new StringBuilder();
            serializedAttributes.Append(currentAttribute.Key + '=' + currentAttribute.Value);

            var plateString = plateListRecord.PlateNumber;
            if (addZeroWidthJoiner)
            {
                plateString = AnsiToUnicodeConverter.AddZeroWidthNonJoiner(plateListRecord.PlateNumber);
            }

            return new MatcherRecord(
                plateString,
                plateListRecord.PlateState,
                serializedAttributes.ToString()
            );
        }

        private static void AppendAndEncodePlateCategory(HotlistRecord plateListRecord, StringBuilder serializedAttributes)
        {
            if (string.IsNullOrEmpty(plateListRecord.Category))
            {
                return;
            }

            serializedAttributes.Append(string.Format("Category={0}", SubstitutesCharacters(plateListRecord.Category)));
            serializedAttributes.Append(",");
        }

        private static void AppendAndEncodePlateState(HotlistRecord plateListRecord, StringBuilder serializedAttributes)
        {
            serializedAttributes.Append(string.Format("PlateState={0}", SubstitutesCharacters(plateListRecord.PlateState)));
            serializedAttributes.Append(",");
        }

        /// <summary>
        /// This reverses SubstitutesCharacters, with \b handled last. A literal "a\c" encodes to
        /// "a\bc". There "\c" does not match, since the backslash is followed by b, and \b then
        /// restores "a\c".
        /// </summary>
        private static string DecodeString(string value)
        {
            return value.Replace(@"\e", "=").Replace(@"\c", ",").Replace(@"\b", @"\");
        }

        private static bool NeedSubstitution(string attributeKey)
        {
            return (!attributeKey.Equals("hide_hotlistGuid") && !attributeKey.Equals("hide_SP"));
        }

        /// <summary>
        /// The backslash is escaped first so that the backslashes added for ',' and '=' are not
        /// escaped again, for example "a=b" becomes "a\eb".
        /// </summary>
        private static string SubstitutesCharacters(string value)
        {
            return value.Replace(@"\", @"\b").Replace(",", @"\c").Replace("=", @"\e");
        }
    }
}
