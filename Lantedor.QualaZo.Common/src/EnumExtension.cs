/*
 * Builds and checks comma-separated lists of enum names, the form a flags value takes as text.
 * Append joins names with ", ". IsDefined accepts a single value or such a list and checks each
 * name. Split breaks a list apart on commas and spaces.
 */
using System;
using System.Text;

namespace Lantedor.QualaZo.Common
{
    /// <summary>
    /// Contains convenience extension method for Enum manipulation
    /// </summary>
    public static class EnumExtension
    {
        private const string NextField = ", ";
        private const char Separator = ',';
        private const char Space = ' ';

        /// <summary>
        /// Appends the string  with a separator if we have preceding elements
        /// </summary>
        /// <param name="pStringBuilder">The builder.</param>
        /// <param name="pString">The string to append.</param>
        public static void Append(StringBuilder pStringBuilder, string pString)
        {
            // The separator depends on the builder's whole length, so text already in it counts as
            // a preceding element: appending A then B to an empty builder gives A, B.
            pStringBuilder.Append(
                pStringBuilder.Length == 0 ?
                    pString :
                    NextField + pString);
        }

        /// <summary>
        /// Checks whether the specified value exists.
        /// Note that it will correctly handle when Value is stored as textual list (on or more enumeration values)
        /// </summary>
        /// <param name="pType">Type of the p.</param>
        /// <param name="pValue">The p value.</param>
        /// <returns></returns>
        public static bool IsDefined(Type pType, object pValue)
        {
            if (IsFlagsEnum(pType))
            {
                // handle the empty bit field
                if (pValue is string && (string)pValue == "0")
                {
                    return true;
                }
            }
            // Non-strings and single names go straight to Enum.IsDefined, which matches names
            // case-sensitively and throws for a value of the wrong type.
            if (!(pValue is string) || !((string) pValue).Contains(Separator.ToString()))
                return Enum.IsDefined(pType, pValue);

            //there are some separators, this means we are trying to deal with many enumerations
            //we need to split the enumaration to check if each is defined
            var enums = ((string)pValue).Split(new[] { Separator, Space });

            //check each enumeration value
            foreach (string s in enums)
            {
                // Splitting A, B on both characters yields A, an empty entry and B, and empty
                // entries are skipped. Lists are accepted for any enum, flags or not.
                if (s.Length > 0 && !Enum.IsDefined(pType, s))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Tells whether the Value is flags enum or not
        /// </summary>
        /// <param name="pType">Type of the p.</param>
        /// <returns>
        /// 	<c>true</c> if this enum is flag; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsFlagsEnum(Type pType)
        {
            return pType != null && pType.GetCustomAttributes(typeof(FlagsAttribute), true).Length != 0;
        }

        /// <summary>
        /// Splits Enum string representation.
        /// Useful when your enumeration contains flags
        /// </summary>
        /// <param name="pValueString">The p value string.</param>
        /// <returns></returns>
        public static string[] Split(string pValueString)
        {
            // Empty entries are kept, so A, B gives three items; callers should skip the empty
            // ones.
            return pValueString.Split(new[] { Separator, Space });
        }
    }
}
