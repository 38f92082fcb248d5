// Stand-in for the maker's Lantedor.Matcher.Entities fuzzy settings: for one plate length, how
// many characters may differ (inserted, removed or replaced) and how many may be swapped for an
// OCR look-alike ("0" for "O", "8" for "B") before two plates stop matching.
using System;
using System.Xml.Serialization;

namespace Lantedor.Matcher.Entities
{
    public interface IFuzzyMatchingSettings
    {
        int NumberOfDifferencesAllowed { get; set; }

        int NumberOfOcrEquivalentsAllowed { get; set; }
    }

    [Serializable]
    public class FuzzyMatchingSettings : IFuzzyMatchingSettings
    {
        public FuzzyMatchingSettings()
        {
        }

        public FuzzyMatchingSettings(int numberOfDifferencesAllowed, int numberOfOcrEquivalentsAllowed)
        {
            NumberOfDifferencesAllowed = numberOfDifferencesAllowed;
            NumberOfOcrEquivalentsAllowed = numberOfOcrEquivalentsAllowed;
        }

        public FuzzyMatchingSettings(IFuzzyMatchingSettings source)
            : this(source.NumberOfDifferencesAllowed, source.NumberOfOcrEquivalentsAllowed)
        {
        }

        [XmlAttribute]
        public int NumberOfDifferencesAllowed { get; set; }

        [XmlAttribute]
        public int NumberOfOcrEquivalentsAllowed { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as IFuzzyMatchingSettings;
            return other != null && other.NumberOfDifferencesAllowed == NumberOfDifferencesAllowed
                   && other.NumberOfOcrEquivalentsAllowed == NumberOfOcrEquivalentsAllowed;
        }

        public override int GetHashCode()
        {
            return NumberOfDifferencesAllowed ^ (NumberOfOcrEquivalentsAllowed << 8);
        }
    }
}
