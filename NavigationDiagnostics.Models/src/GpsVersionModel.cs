/*
 * Parses GPS receiver version entries and joins them into one comma-separated line. BeforeParse
 * must run before Parse, because with two or fewer entries ExtVersion stays unset and
 * GetAggregateData would fail on null.
 */
using System;
using System.Linq;
using NavigationDiagnostics.Infrastructure;

namespace NavigationDiagnostics.Models
{
    public class GpsVersionModel : INavigationField
    {
        public string Uri => "v1/diagnostic/gps/version";
        public bool Enabled { get; } = true;

        public string SwVersion { get; private set; }
        public string HwVersion { get; private set; }
        public string ExtVersion { get; private set;}
        public string AdrVersion { get; private set; }
        public bool HwIsRTK { get; private set; }

        public void BeforeParse()
        {
            SwVersion = "";
            HwVersion = "";
            ExtVersion = "";
            AdrVersion = "";
            HwIsRTK = false;
        }
        public void Parse(string[] data)
        {
            // With fewer than two entries, every value keeps what BeforeParse set.
            if (data.Length < 2)
                return;

            SwVersion = data[0];
            HwVersion = data[1];

            if (data.Length == 2)
                return;

            ExtVersion = String.Empty;
            // Each entry from index 2 adds one line to ExtVersion. If several entries contain
            // FWVER=, the last one sets AdrVersion and HwIsRTK.
            foreach (var item in data.Skip(2))
            {
                ExtVersion += item;
                ExtVersion += "\r\n";
                if (item.Contains("FWVER="))
                {
                    AdrVersion = item.Replace("FWVER=", ""); ;
                    HwIsRTK = AdrVersion.StartsWith("LAP");
                }
            }
        }
        public string GetAggregateData()
        {
            // Line breaks become commas, so a trailing comma follows the extra entries, for
            // example "A, B, X,Y,".
            return SwVersion + ", " + HwVersion + ", " + ExtVersion.Replace("\r\n", ",") ;
        }
    }
}
