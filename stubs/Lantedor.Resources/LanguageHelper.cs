// Stand-in for the maker's Lantedor.Resources string table: the shared texts that are looked up
// by number. Only the map labels the callers use are here (33 roundabout, 34 slip road, 35 the
// suffix of a road's branch); an unknown number gives an empty string.
using System.Collections.Generic;

namespace Lantedor.Resources
{
    public static class LanguageHelper
    {
        private static readonly Dictionary<int, string> s_strings = new Dictionary<int, string>
        {
            { 33, "Roundabout" },
            { 34, "Slip road" },
            { 35, "(branch)" },
        };

        public static string GetString(int id)
        {
            string value;
            return s_strings.TryGetValue(id, out value) ? value : string.Empty;
        }
    }
}
