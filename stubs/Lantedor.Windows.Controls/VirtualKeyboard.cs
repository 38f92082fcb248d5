// Stand-in for the maker's Lantedor.Windows.Controls on-screen keyboard: its switch, cultures and
// the list of keyboard layouts registered from the layout files. A UI library: the values are
// kept for the code that registers and reads them; no keyboard is drawn.
using System.Collections.Generic;

namespace Lantedor.Windows.Controls
{
    public static partial class VirtualKeyboard
    {
        /// <summary>The culture of the default layout.</summary>
        public const string DefaultCultureName = "en-us";

        /// <summary>The name under which the default culture appears in the configuration.</summary>
        public const string DefaultCultureNameDisplayed = "default";

        public static bool IsKeyboardEnabled { get; set; }

        public static string CurrentCultureName { get; set; } = DefaultCultureName;

        public static IList<SupportedKeyboardType> SupportedKeyboardTypes { get; } = new List<SupportedKeyboardType>();

        /// <summary>One keyboard layout: its type name, layout file, culture and behaviour.</summary>
        public class SupportedKeyboardType
        {
            public SupportedKeyboardType(string identifier, string filePath, bool isDefault, bool isAlwaysCapsLock, bool isNumericOnly, string cultureName)
            {
                Identifier = identifier;
                FilePath = filePath;
                IsDefault = isDefault;
                CultureName = cultureName;
            }

            public string Identifier { get; }

            public string FilePath { get; }

            public bool IsDefault { get; }

            public string CultureName { get; }
        }
    }
}
