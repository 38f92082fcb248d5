using System.Collections.Generic;

namespace Lantedor.QualaZo.Patroller.Core
{
    /// <summary>
    /// Extensions for date and time format strings.
    /// </summary>
    public static class DateTimeFormatExtension
    {
        /// <summary>
        ///  Gets a value indicating whether the value string contained any of the format specifiers present in the second parameter array.
        ///  The specifier must not have a preceding backslash character.
        /// </summary>
        /// <param name="dateTimeFormat">The value to check</param>
        /// <param name="specifiers">An enumerable containing all the specifiers to check </param>
        /// <returns>True if the string contains any of the specifiers without a preceding escape character</returns>
        public static bool HasAnySpecifier(this string dateTimeFormat, IEnumerable<string> specifiers)
        {
            // A null or whitespace format, or a null specifier list, counts as having no
            // specifier.
            if (string.IsNullOrWhiteSpace(dateTimeFormat) || specifiers == null)
                return false;

            bool anySpecifierInFormattedPattern = false;
            foreach (var specifier in specifiers)
            {
                // Every occurrence is checked; if one is escaped, the next occurrence of the same
                // specifier is tried before moving on to the next specifier.
                var specifierIndex = dateTimeFormat.IndexOf(specifier, System.StringComparison.CurrentCulture);
                while (specifierIndex != -1)
                {
                    // A specifier at index 0 has no preceding character, so it cannot be escaped;
                    // this also keeps the lookback below in range.
                    if (specifierIndex == 0)
                    {
                        anySpecifierInFormattedPattern = true;
                        break; //we break at the first find because we either write "yyyy-MM-dd hh:mm:ss fff" or "yyyy-MM-dd hh:mm:sstt fff". we need find only one date or time 
                    }
                    
                    // With "\\yyyy", the backslash before yyyy escapes it, so it does not count;
                    // "yyyy" alone does.
                    if (dateTimeFormat[specifierIndex - 1] != '\\')
                    {
                        anySpecifierInFormattedPattern = true;
                        break;
                    }
                    specifierIndex = dateTimeFormat.IndexOf(specifier, specifierIndex + 1, System.StringComparison.CurrentCulture);
                }
                if (anySpecifierInFormattedPattern)
                    break;
            }
            return anySpecifierInFormattedPattern;
        }
    }
}
