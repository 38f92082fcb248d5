// Stand-in for the maker's Lantedor.Serialization CompareObjects: value comparisons used by
// the entities' Equals methods.
using System;

namespace Lantedor.Serialization
{
    public static partial class CompareObjects
    {
        /// <summary>True when both strings are equal, null and empty counting as the same.</summary>
        public static bool CompareStringNullEmptySame(string a, string b)
        {
            return string.Equals(a ?? string.Empty, b ?? string.Empty, StringComparison.Ordinal);
        }

        /// <summary>As above, comparing only the first maxLength characters (what a column of that size keeps).</summary>
        public static bool CompareStringNullEmptySame(string a, string b, int maxLength)
        {
            a = a ?? string.Empty;
            b = b ?? string.Empty;
            if (a.Length > maxLength) a = a.Substring(0, maxLength);
            if (b.Length > maxLength) b = b.Substring(0, maxLength);
            return string.Equals(a, b, StringComparison.Ordinal);
        }
    }

    /// <summary>Marks an XML settings class whose readers tolerate unknown content from other versions.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class XmlBackwardCompatibilityCheckAttribute : Attribute
    {
    }
}
