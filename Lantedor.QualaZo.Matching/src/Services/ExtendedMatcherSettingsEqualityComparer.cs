/*
 * Compares extended matcher settings by first applying the simple-settings comparer, then also
 * requiring equal NbCommonLength and NbContiguousLength.
 */
using System.Collections.Generic;
using Lantedor.Matcher.Strategies.Simple;

namespace Lantedor.QualaZo.Matching.Services
{
    internal sealed class ExtendedMatcherSettingsEqualityComparer : EqualityComparer<ExtendedMatcherSettings>
    {
        private readonly SimpleMatcherSettingsEqualityComparer m_simpleMatcherSettingsEqualityComparer;

        public ExtendedMatcherSettingsEqualityComparer()
        {
            m_simpleMatcherSettingsEqualityComparer = new SimpleMatcherSettingsEqualityComparer();
        }

        public override bool Equals(ExtendedMatcherSettings x, ExtendedMatcherSettings y)
        {
            if (ReferenceEquals(x, y))
                return true;
            
            //Null wont match
            if (x == null || y == null)
                return false;

            bool baseComparerResult = m_simpleMatcherSettingsEqualityComparer.Equals(x, y);
            if (baseComparerResult == false)
                return false;

            return (x.NbCommonLength == y.NbCommonLength) && (x.NbContiguousLength == y.NbContiguousLength);
        }

        public override int GetHashCode(ExtendedMatcherSettings obj)
        {
            if (obj == null)
                return 0;

            // Only the two extended fields feed the hash. Settings that differ only in their base
            // values, or whose two values are swapped, get the same hash, which is allowed but
            // causes collisions.
            return obj.NbCommonLength.GetHashCode() ^ obj.NbContiguousLength.GetHashCode();
        }

    }
}
