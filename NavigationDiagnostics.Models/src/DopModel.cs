/*
 * Holds seven dilution-of-precision figures keyed by their position in the unit's response.
 * BeforeParse sets every value to NaN, then Parse fills each entry whose index exists in the
 * response. A value the response omits therefore reads as NaN, never as the previous poll's
 * figure.
 */
using System;
using System.Collections.Generic;
using NavigationDiagnostics.Infrastructure;


namespace NavigationDiagnostics.Models
{
    public class DopModel : INavigationField
    {
        public bool Enabled { get; } = true;

        /// <summary>
        /// Each key is the index into the parsed field array, so the key order must match the
        /// response layout; the units string is empty because DOP is a dimensionless ratio.
        /// </summary>
        public Dictionary<int, DoubleValueWithNameAndUnits> DopData { get; } =
            new Dictionary<int, DoubleValueWithNameAndUnits>()
            {
                { 0, new DoubleValueWithNameAndUnits("Geometry DOP", "")},    // GDOP
                { 1, new DoubleValueWithNameAndUnits("Position DOP", "")},    // PDOP
                { 2, new DoubleValueWithNameAndUnits("Time DOP", "")},        // TDOP
                { 3, new DoubleValueWithNameAndUnits("Vertical DOP", "")},    // VDOP
                { 4, new DoubleValueWithNameAndUnits("Horizontal DOP", "")},  // HDOP
                { 5, new DoubleValueWithNameAndUnits("Northing DOP", "")},    // NDOP
                { 6, new DoubleValueWithNameAndUnits("Easting DOP", "")}      // EDOP
        };

        public DopModel()
        {
        }

        public string Uri
        {
            get
            {
                return "v1/nav-dop";
            }
        }

        public void BeforeParse()
        {
            ResetDictionary(DopData);
        }


        public void Parse(string[] data)
        {
            ParseData(data, DopData);
        }


        public string GetAggregateData()
        {
            return null;
        }


        private void ResetDictionary(Dictionary<int, DoubleValueWithNameAndUnits> dict)
        {
            foreach (KeyValuePair<int, DoubleValueWithNameAndUnits> keyVal in dict)
            {
                keyVal.Value.RawValue = Double.NaN;
            }
        }


        private void ParseData(string[] data, Dictionary<int, DoubleValueWithNameAndUnits> dict)
        {
            foreach (KeyValuePair<int, DoubleValueWithNameAndUnits> keyVal in dict)
            {
                // A shorter response leaves the higher keys untouched, which means they stay NaN
                // when BeforeParse ran first.
                if (data.Length > keyVal.Key)
                {
                    // Units are 1/100
                    Double doubleResult;
                    if (Double.TryParse(data[keyVal.Key], out doubleResult))
                    {
                        // For example, "250" becomes 2.5, and text that Double.TryParse rejects
                        // stores NaN instead of the last value.
                        keyVal.Value.RawValue = (doubleResult / 100);
                    }
                    else
                    {
                        keyVal.Value.RawValue = Double.NaN;
                    }
                }
            }
        }
    }
}
