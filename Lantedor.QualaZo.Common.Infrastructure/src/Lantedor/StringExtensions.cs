using System;
using System.Globalization;

namespace Lantedor
{
    /// <summary>
    /// Small string helpers used with no <c>using</c>: FormatEx formats with the invariant culture,
    /// EqualsIgnoreCase compares ordinally without case.
    /// </summary>
    public static class StringExtensions
    {
        public static string FormatEx(this string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }

        public static bool EqualsIgnoreCase(this string value, string other)
        {
            return string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
        }
    }
}
