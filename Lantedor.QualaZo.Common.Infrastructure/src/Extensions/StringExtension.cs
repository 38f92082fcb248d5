/*
 * Gives string extension methods that clean text. CapitalizeFirstLetter and ToAlphaNumeric first
 * go through Normalize, which turns null into empty and trims, so they and StripNull never return
 * null. TerminateWith, DotTerminated and TrimToLength return null for null input. DotTerminated is
 * TerminateWith with a dot.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace Lantedor.QualaZo.Common.Infrastructure.Extensions
{
    /// <summary>
    /// Extension methods for string type.
    /// </summary>
    [SuppressMessage(
        "Microsoft.Maintainability",
        "CA1502:AvoidExcessiveComplexity",
        Justification = "All methods in this class are simple and straightforward.")]
    [SuppressMessage(
        "Microsoft.Design",
        "CA1055:UriReturnValuesShouldNotBeStrings",
        Justification = "Not an extension to URI")]
    public static class StringExtension
    {
        #region Public Functions

        /// <summary>
        /// Put the first letter of the string in uppercase
        /// </summary>
        /// <returns>A string which begin with an upper case</returns>
        public static string CapitalizeFirstLetter(this string value)
        {
            value = Normalize(value);

            // Null or whitespace-only input is empty here and comes back as an empty string.
            // Otherwise the rest is lowercased too, so "  hELLO " becomes "Hello".
            if (value.Length > 0)
            {
                return value[0].ToString().ToUpper() + value.Substring(1).ToLower();
            }

            return value;
        }

        /// <summary>
        /// Return this string terminated with a dot. If not already terminated.
        /// </summary>
        /// <returns>Returns this string terminated with a dot.</returns>
        public static string DotTerminated(this string value)
        {
            return TerminateWith(value, '.');
        }

        /// <summary>
        /// Remove extra white spaces and return an empty string if null.
        /// </summary>
        /// <returns>Normalized string</returns>
        public static string Normalize(this string value)
        {
            // Only leading and trailing whitespace is removed, so " a  b " gives "a  b".
            return (value ?? string.Empty).Trim();
        }

        /// <summary>
        /// Return an empty string if this is null.
        /// </summary>
        /// <returns>Returns this string or an empty if null.</returns>
        public static string StripNull(this string value)
        {
            return value ?? string.Empty;
        }

        /// <summary>
        /// Return this string terminated with a particular suffix. If not already terminated.
        /// </summary>
        /// <param name="character">The character with which to terminate.</param>
        /// <returns>Returns this string terminated with.</returns>
        public static string TerminateWith(this string value, char character)
        {
            // An empty string always gets the character, so "" becomes ".". Only the last
            // character is checked: "abc" becomes "abc.", while "abc." is returned unchanged.
            if (value != null && (value.Length == 0 || value[value.Length - 1] != character))
            {
                return value + character;
            }

            return value;
        }

        /// <summary>
        /// Keeps only alphanumeric character.
        /// </summary>
        /// <returns>Alphanumeric only version of this string.</returns>
        public static string ToAlphaNumeric(this string value)
        {
            value = Normalize(value);

            // The normalized length is an upper bound on the result, because characters are only
            // dropped.
            StringBuilder stringBuilder = new StringBuilder(value.Length);
            foreach (char character in value)
            {
                // Any Unicode letter or digit is kept, while spaces, hyphens and punctuation are
                // dropped, so "AB-12 é" becomes "AB12é".
                if (char.IsLetterOrDigit(character))
                {
                    stringBuilder.Append(character);
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Trims the string to a maximum length.
        /// </summary>
        public static string TrimToLength(this string value, int maxLength)
        {
            if (value == null)
            {
                return null;
            }

            // For a non-null value, a negative maxLength always reaches Substring, which throws
            // ArgumentOutOfRangeException. As an example, "ABC123" with a maxLength of 4 gives
            // "ABC1".
            if (value.Length > maxLength)
            {
                return value.Substring(0, maxLength);
            }

            return value;
        }

        #endregion
    }
}
