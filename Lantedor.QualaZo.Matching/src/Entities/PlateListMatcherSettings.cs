/*
 * Holds the OCR equivalence strings and per-length fuzzy matching settings for one plate list
 * type. The constructor is private, so instances come only from the four factory methods, which
 * set PlateListType through an object initializer.
 */
using Lantedor.QualaZo.Matching.Enumerations;
using Lantedor.Matcher.Entities;

namespace Lantedor.QualaZo.Matching.Entities
{
    /// <summary>
    /// Configuration of how plate list are matched.
    /// </summary>
    internal sealed class PlateListMatcherSettings
    {
        public string[] OcrEquivalences { get; private set; }

        public IFuzzyMatchingSettings[] PerLengthSimplifiedSettings { get; private set; }

        /// <summary>
        /// Set only by the factory initializers; the constructor leaves it at its default.
        /// </summary>
        public PlateListType PlateListType { get; private set; }

        private PlateListMatcherSettings(string[] ocrEquivalences, IFuzzyMatchingSettings[] perLengthSimplifiedSetting)
        {
            OcrEquivalences = ocrEquivalences;
            // The arrays are stored by reference, so later changes to the caller's arrays show
            // through these properties.
            PerLengthSimplifiedSettings = perLengthSimplifiedSetting;
        }

        public static PlateListMatcherSettings BuildHotListMatcherSettings(string[] ocrEquivalences, IFuzzyMatchingSettings[] perLengthSettings)
        {
            return new PlateListMatcherSettings(ocrEquivalences, perLengthSettings) { PlateListType = PlateListType.HotList };
        }

        public static PlateListMatcherSettings BuildPermitListMatcherSettings(string[] ocrEquivalences, IFuzzyMatchingSettings[] perLengthSettings)
        {
            return new PlateListMatcherSettings(ocrEquivalences, perLengthSettings) { PlateListType = PlateListType.PermitList };
        }

        public static PlateListMatcherSettings BuildSearchListMatcherSettings(string[] ocrEquivalences, IFuzzyMatchingSettings[] perLengthSettings)
        {
            return new PlateListMatcherSettings(ocrEquivalences, perLengthSettings) { PlateListType = PlateListType.SearchList };
        }

        public static PlateListMatcherSettings BuildSharedPermitSearchListMatcherSettings(string[] ocrEquivalences, IFuzzyMatchingSettings[] perLengthSettings)
        {
            return new PlateListMatcherSettings(ocrEquivalences, perLengthSettings) { PlateListType = PlateListType.SharedPermitSearchList };
        }
    }
}
