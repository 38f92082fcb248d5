// Stand-in for the maker's Lantedor.Matcher.Strategies.Simple matcher settings: the OCR look-alike
// groups and the per-length fuzzy settings of each kind of matcher, saved as XML.
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Lantedor.Matcher.Entities;

namespace Lantedor.Matcher.Strategies.Simple
{
    [Serializable]
    [XmlInclude(typeof(ExtendedMatcherSettings))]
    public class SimpleMatcherSettings
    {
        /// <summary>
        /// Per plate length (index 0 is a one-character plate): short plates must match exactly,
        /// longer ones allow one difference and more look-alike swaps.
        /// </summary>
        public static readonly IFuzzyMatchingSettings[] DefaultPerLengthSimplifiedSettings =
        {
            new FuzzyMatchingSettings(0, 0), new FuzzyMatchingSettings(0, 0), new FuzzyMatchingSettings(0, 0),
            new FuzzyMatchingSettings(0, 1), new FuzzyMatchingSettings(0, 1), new FuzzyMatchingSettings(1, 2),
            new FuzzyMatchingSettings(1, 2), new FuzzyMatchingSettings(1, 2), new FuzzyMatchingSettings(1, 2),
            new FuzzyMatchingSettings(1, 2), new FuzzyMatchingSettings(1, 2), new FuzzyMatchingSettings(1, 2)
        };

        public SimpleMatcherSettings()
        {
            OcrEquivalences = PlateMatcher.DefaultOcrEquivalents.ToArray();
            PerLengthSettings = DefaultPerLengthSimplifiedSettings.Select(s => new FuzzyMatchingSettings(s)).ToArray();
        }

        [XmlArrayItem("OcrEquivalence")]
        public string[] OcrEquivalences { get; set; }

        [XmlArrayItem("PerLength")]
        public FuzzyMatchingSettings[] PerLengthSettings { get; set; }

        [XmlIgnore]
        public IFuzzyMatchingSettings[] PerLengthSimplifiedSettings
        {
            get { return PerLengthSettings == null ? new IFuzzyMatchingSettings[0] : PerLengthSettings.Cast<IFuzzyMatchingSettings>().ToArray(); }
        }
    }

    [Serializable]
    public class ExtendedMatcherSettings : SimpleMatcherSettings
    {
        public ExtendedMatcherSettings()
        {
            NbCommonLength = 4;
            NbContiguousLength = 3;
        }

        /// <summary>Characters two plates must share to be taken for the same vehicle.</summary>
        public int NbCommonLength { get; set; }

        /// <summary>Length of the run of characters two plates must share in a row.</summary>
        public int NbContiguousLength { get; set; }
    }

    [Serializable]
    public class MatchersSettings
    {
        public MatchersSettings()
        {
            HotlistMatcher = new SimpleMatcherSettings();
            PermitMatcher = new SimpleMatcherSettings();
            SharedPermitMatcher = new SimpleMatcherSettings();
            MLPIMatcher = new ExtendedMatcherSettings();
            OvertimeMatcher = new ExtendedMatcherSettings();
            VehicleMatcher = new ExtendedMatcherSettings();
        }

        public SimpleMatcherSettings HotlistMatcher { get; set; }

        public SimpleMatcherSettings PermitMatcher { get; set; }

        public SimpleMatcherSettings SharedPermitMatcher { get; set; }

        public ExtendedMatcherSettings MLPIMatcher { get; set; }

        public ExtendedMatcherSettings OvertimeMatcher { get; set; }

        public ExtendedMatcherSettings VehicleMatcher { get; set; }

        public static MatchersSettings Deserialize(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return (MatchersSettings)new XmlSerializer(typeof(MatchersSettings)).Deserialize(reader);
            }
        }

        public string Serialize()
        {
            using (var writer = new Utf8StringWriter())
            {
                new XmlSerializer(typeof(MatchersSettings)).Serialize(writer, this);
                return writer.ToString();
            }
        }

        /// <summary>Declares UTF-8, the encoding the settings file is saved in.</summary>
        private sealed class Utf8StringWriter : StringWriter
        {
            public override System.Text.Encoding Encoding
            {
                get { return System.Text.Encoding.UTF8; }
            }
        }
    }
}
