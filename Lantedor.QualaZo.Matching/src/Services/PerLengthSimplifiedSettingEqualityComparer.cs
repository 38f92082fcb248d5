/*
 * Treats two fuzzy matching settings as equal when they allow the same number of differences and
 * the same number of OCR equivalents. The hash XORs those two counts, so equal settings always
 * hash alike.
 */
using System.Collections.Generic;
using Lantedor.Matcher.Entities;

namespace Lantedor.QualaZo.Matching.Services
{
    internal sealed class PerLengthSimplifiedSettingEqualityComparer : IEqualityComparer<IFuzzyMatchingSettings>
    {
        #region IEqualityComparer implementation
        public bool Equals(IFuzzyMatchingSettings x, IFuzzyMatchingSettings y)
        {
            // Null arguments are not handled, so either one being null throws.
            return
                (x.NumberOfDifferencesAllowed == y.NumberOfDifferencesAllowed) &&
                (x.NumberOfOcrEquivalentsAllowed == y.NumberOfOcrEquivalentsAllowed);
        }

        public int GetHashCode(IFuzzyMatchingSettings obj)
        {
            return obj.NumberOfDifferencesAllowed.GetHashCode() ^ obj.NumberOfOcrEquivalentsAllowed.GetHashCode();
        }
        #endregion
    }
}
