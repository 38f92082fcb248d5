using System.Collections.Generic;
using System.Linq;
using Lantedor.Matcher.Entities;
using Lantedor.Matcher.Strategies.Simple;

namespace Lantedor.QualaZo.Matching.Services
{
    /// <summary>
    /// Compares the equality of two <see cref="SimpleMatcherSettings"/>.
    /// </summary>
    internal sealed class SimpleMatcherSettingsEqualityComparer : EqualityComparer<SimpleMatcherSettings>
    {
        /// <summary>
        /// Determines whether the specified object instances are considered equal.
        /// </summary>
        /// <returns>
        /// true if the objects are considered equal; otherwise, false. If both <paramref name="x"/> and <paramref name="y"/> are null, the method returns true.
        /// </returns>
        /// <param name="x">The first object to compare to <paramref name="y"/>.</param><param name="y">The second object to compare to <paramref name="x"/>.</param>
        public override bool Equals(SimpleMatcherSettings x, SimpleMatcherSettings y)
        {
            // Two nulls pass this check, so null compared with null counts as equal.
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            // All three collections must be non-null on both objects, or ToList throws.
            return AreOcrEquivalencesEqual(x.OcrEquivalences.ToList(), y.OcrEquivalences.ToList())
                && ArePerLengthSettingsEqual(x.PerLengthSettings.ToList(), y.PerLengthSettings.ToList())
                && ArePerLengthSimplifiedSettingsEqual(x.PerLengthSimplifiedSettings.ToList(), y.PerLengthSimplifiedSettings.ToList());
        }

        /// <summary>
        /// Indicates whether two OCR equivalence string lists are equal.
        /// </summary>
        /// <param name="x">Old OCR equivalence string list.</param>
        /// <param name="y">New OCR equivalence string list.</param>
        /// <returns><i>true</i> if OCR equivalence string list are equal; <i>false</i> otherwise.</returns>
        private static bool AreOcrEquivalencesEqual(IList<string> x, ICollection<string> y)
        {
            // Equal counts combined with the Contains check below test membership only, ignoring
            // order; duplicates are not counted, so [a, a, b] and [a, b, b] compare equal.
            if (x.Count != y.Count)
            {
                return false;
            }

            bool result = true;

            var equalityComparer = new OcrEquivalenceEqualityComparer();
            for (var i = 0; i < x.Count && result; i++)
            {
                var ocrEquivalenceString = x[i];
                // Contains uses OcrEquivalenceEqualityComparer, so the match rule is whatever that
                // comparer defines, not plain string equality.
                if (!y.Contains(ocrEquivalenceString, equalityComparer))
                {
                    result = false;
                }
            }

            return result && y.All(item => x.Contains(item, equalityComparer));
        }

        /// <summary>
        /// Indicates whether per-length settings lists are equal.
        /// </summary>
        /// <param name="x">Old per-length setting list.</param>
        /// <param name="y">New per-length setting list.</param>
        /// <returns><i>true</i> if per-length settings list are equal; <i>false</i> otherwise.</returns>
        private static bool ArePerLengthSettingsEqual(IList<FuzzyMatchingSettings> x, IList<FuzzyMatchingSettings> y)
        {
            if (x.Count != y.Count)
            {
                return false;
            }

            for (int i = 0; i < x.Count; i++)
            {
                // Unlike the OCR equivalences, per-length settings are compared by position, so
                // the same entries in a different order are unequal.
                if (!y[i].Equals(x[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Indicates whether per-length simplified settings lists are equal.
        /// </summary>
        /// <param name="x">Old per-length setting list.</param>
        /// <param name="y">New per-length setting list.</param>
        /// <returns><i>true</i> if per-length simplified settings list are equal; <i>false</i> otherwise.</returns>
        private static bool ArePerLengthSimplifiedSettingsEqual(IList<IFuzzyMatchingSettings> x, IList<IFuzzyMatchingSettings> y)
        {
            if (x.Count != y.Count)
            {
                return false;
            }

            var perLengthSettingEqualityComparer = new PerLengthSimplifiedSettingEqualityComparer();
            for (int i = 0; i < x.Count; i++)
            {
                // Simplified settings are also compared by position, but with
                // PerLengthSimplifiedSettingEqualityComparer instead of Equals.
                if (!perLengthSettingEqualityComparer.Equals(x[i], y[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns a hash code for the specified object.
        /// </summary>
        /// <returns>
        /// A hash code for the specified object.
        /// </returns>
        /// <param name="obj">The <see cref="T:System.Object"/> for which a hash code is to be returned.</param>
        public override int GetHashCode(SimpleMatcherSettings obj)
        {
            if (obj == null)
            {
                return 0;
            }

            // Built from collection sizes only, so it agrees with Equals; it stays consistent for
            // any two equal objects but collides often. Each count is shifted into its own byte,
            // for example 2, 3 and 4 give 2 ^ 768 ^ 262144.
            return obj.OcrEquivalences.Count()
                ^ (obj.PerLengthSettings.Count() << 8)
                ^ (obj.PerLengthSimplifiedSettings.Count() << 16);
        }
    }
}
