using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Resource.Strings;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Data;

namespace Lantedor.QualaZo.Patroller.Common.Converters
{
    /// <summary>
    /// Use to display an enumeration. If it is a flag enumeration we will concatenate it with ','
    /// </summary>
    public class EnumToTextConverter : IValueConverter
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets if the converter should ignore the flags when looking for the text representing the enum.
        /// </summary>
        public bool IgnoreFlags { get; set; }

        public bool ShowNone
        {
            get
            {
                return m_showNone;
            }
            set
            {
                m_showNone = value;
            }
        }
        #endregion

        /// <summary>
        /// Converts an Enum to string.
        /// </summary>
        /// <param name="theEnumValue">Enum value.</param>
        /// <param name="showNone">Do we show none in the flag list.</param>
        /// <param name="ignoreFlags">Do we show flags as concatenated strings.</param>
        /// <returns>Converted Enum.</returns>
        public static string ConvertEnumToText(Enum theEnumValue, bool showNone = true, bool ignoreFlags = false)
        {
            //Check if we have a numeric enum
            Type enumType = theEnumValue.GetType();
            // Numeric enumerations show the underlying number instead of a localized name, in
            // every branch below.
            bool isNumeric = IsNumericEnumeration(enumType);
            // Widened to long so one masking path serves every underlying enum type; an unsigned
            // 64-bit value above long.MaxValue would overflow here.
            long enumValue = System.Convert.ToInt64(theEnumValue);

            object[] customAttributes = enumType.GetCustomAttributes(typeof(FlagsAttribute), false);

            // A flags enum whose value is zero or negative falls through to the single-value
            // branch, so a zero "None" member is still shown even when showNone is false.
            if (customAttributes.Length > 0 && enumValue > 0)
            {
                // Flag enum
                StringBuilder stringBuilder = new StringBuilder();

                Array definedValues = theEnumValue.GetValues();

                // Flags with value of 0 are filtered out later on the foreach loop if showNone is set to false
                if (enumValue > 0 && ignoreFlags == false)
                {
                    // Each defined member whose bits are all present is listed, so composite
                    // members and the zero member (0 & v == 0) match too; e.g. Read|Write = 3 with
                    // a ReadWrite = 3 member lists Read, Write, ReadWrite.
                    foreach (Enum enm in definedValues)
                    {
                        long longEnm = System.Convert.ToInt64(enm);
                        if (longEnm == 0 && showNone == false)
                        {
                            continue;   // Skip this one
                        }

                        // A member matches only when all of its bits are set in the value; bits
                        // with no defined member are silently dropped.
                        if ((enumValue & longEnm) == longEnm)
                        {
                            //Check for custom stringValue Enumeration 
                            // ReSharper disable once PossibleNullReferenceException
                            EnumerationAttribute enumerationAttribute = enm.GetEnumerationAttribute();
                            string enumString;

                            if (enumerationAttribute != null)
                            {
                                // Members marked not Visible are left out of the list, but their
                                // bits still count toward other matches.
                                if (!enumerationAttribute.Visible)
                                {
                                    continue; // Skip this one
                                }

                                enumString = !isNumeric ? LanguageHelper.GetString(enumerationAttribute.ResourceId) : longEnm.ToString();
                            }
                            else
                            {
                                enumString = isNumeric ? longEnm.ToString() : Enum.GetName(theEnumValue.GetType(), enm);
                            }

                            stringBuilder.Append(enumString + ", ");
                        }
                    }

                    // Remove the trailing , in the end
                    if (stringBuilder.Length > 0)
                    {
                        // Trims the final ", " separator; guarded because no member may have
                        // matched, leaving the result empty.
                        stringBuilder.Remove(stringBuilder.Length - 2, 2);
                    }
                }
                else
                {
                    //Check for custom stringValue Enumeration 
                    EnumerationAttribute enumerationAttribute = theEnumValue.GetEnumerationAttribute();
                    // With ignoreFlags the combined value is shown as one item, using its number,
                    // its visible resource text or the framework's own comma-separated name.
                    stringBuilder.Append(isNumeric ? enumValue.ToString() : enumerationAttribute != null && enumerationAttribute.Visible ? LanguageHelper.GetString(enumerationAttribute.ResourceId) : theEnumValue.ToString());
                }

                return stringBuilder.ToString();
            }
            else
            {
                // Regular enum. Value is treated as a numeric value when numeric is set to true
                string value = string.Empty;

                EnumerationAttribute attribute = theEnumValue.GetEnumerationAttribute();
                // A hidden attribute leaves value empty, so the plain member name is used instead
                // of the resource text.
                if (attribute != null && attribute.Visible)
                {
                    value = isNumeric ? enumValue.ToString() : LanguageHelper.GetString(attribute.ResourceId);
                }

                // Also catches a resource lookup that returned an empty string.
                if (value == string.Empty)
                {
                    // Enum.GetName returns null for a value with no defined member, so the
                    // converter can yield null.
                    value = isNumeric ? enumValue.ToString() : Enum.GetName(theEnumValue.GetType(), theEnumValue);
                }

                return value;
            }
        }

        #region IValueConverter Members
        /// <summary>
        /// Converts EnumValue to string without flag none if "FlagNoNone" is set to true.
        /// </summary>
        /// <param name="value">Enum.</param>
        /// <param name="targetType">Type.</param>
        /// <param name="parameter">String (FlagNoNone).</param>
        /// <param name="culture">Culture.</param>
        /// <returns></returns>
        public virtual object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            if (value is Enum)
            {
                bool showNone = ShowNone;
                // "FlagNoNone" overrides ShowNone for this binding only; any other parameter keeps
                // the property value.
                if (parameter != null && parameter is string && (((string)parameter) == "FlagNoNone"))
                {
                    showNone = false;
                }

                var enumValue = (Enum)value;
                return ConvertEnumToText(enumValue, showNone, IgnoreFlags);

            }
            // Non-enum input, including null, yields null rather than throwing.
            return null;
        }

        /// <summary>
        /// Unsupported.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// Reads only the first EnumerationTypeAttribute; an enum without one is treated as
        /// non-numeric.
        /// </summary>
        private static bool IsNumericEnumeration(Type type)
        {
            bool isNumeric = false;
            object[] customAttributes = type.GetCustomAttributes(typeof(EnumerationTypeAttribute), false);
            if (customAttributes.Length > 0)
            {
                var enumerationTypeAttribute = (EnumerationTypeAttribute)customAttributes[0];
                isNumeric = enumerationTypeAttribute.IsNumeric;
            }
            return isNumeric;
        }

        private bool m_showNone = true;

    }
}
