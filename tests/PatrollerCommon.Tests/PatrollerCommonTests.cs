using System;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Lantedor.QualaZo.Patroller.Common;
using Lantedor.QualaZo.Patroller.Common.Shortcut;
using Lantedor.Windows.Controls;
using Xunit;

namespace PatrollerCommon.Tests
{
    // Part 014: the jobs whose code runs without WPF types (the programs call them at start).
    public class PatrollerCommonTests
    {
        private static string BaseDirectory => AppDomain.CurrentDomain.BaseDirectory;

        // LoadConfiguration itself parses key names with WPF's KeyConverter, which Mono's
        // WindowsBase leaves unimplemented; the modifier rule it files each shortcut under is
        // tested here.
        [Fact]
        public void ShortcutModifiersAreFiledIntoShiftControlAndAltSlots()
        {
            Assert.Equal((ModifierKeys.Shift, ModifierKeys.None, ModifierKeys.Alt),
                PatrollerShortcutCommands.GetModifierKeys(" shift +ALT ".Split('+')));
            // Unknown names add nothing; an entry without modifiers has none.
            Assert.Equal((ModifierKeys.None, ModifierKeys.Control, ModifierKeys.None),
                PatrollerShortcutCommands.GetModifierKeys("Control+Hyper".Split('+')));
            Assert.Equal((ModifierKeys.None, ModifierKeys.None, ModifierKeys.None),
                PatrollerShortcutCommands.GetModifierKeys(string.Empty.Split('+')));
        }

        [Fact]
        public void VirtualKeyboardRegistersTheLayoutsOfTheConfiguredCultures()
        {
            // Configuration.xml beside the program turns the keyboard on for "default" (English)
            // and Canadian French.
            File.WriteAllText(Path.Combine(BaseDirectory, "Configuration.xml"),
                @"<?xml version=""1.0""?>
<ConfigurationBase xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xsi:type=""UiConfigurationBase"">
  <Presentation><EnableVirtualKeyboard>true</EnableVirtualKeyboard><KeyboardCultures>default, fr-CA;fr-CA</KeyboardCultures></Presentation>
</ConfigurationBase>");
            var resources = Path.Combine(Path.GetDirectoryName(Lantedor.QualaZo.Common.Configuration.Product.Location), "Resources");
            Directory.CreateDirectory(resources);
            foreach (var layout in new[] { "Text.en-US", "Text.fr-CA", "Plate.en-us", "Numeric.en-us", "Numeric.de-de" })
                File.WriteAllText(Path.Combine(resources, "Keyboard." + layout + ".xml"), "<Keyboard />");

            VirtualKeyboardHelper.Initialize();

            Assert.True(VirtualKeyboard.IsKeyboardEnabled);
            Assert.Equal("en-us", VirtualKeyboard.CurrentCultureName);
            var registered = VirtualKeyboard.SupportedKeyboardTypes
                .Select(k => k.Identifier + "/" + k.CultureName + (k.IsDefault ? "/default" : ""))
                .OrderBy(s => s, StringComparer.Ordinal)
                .ToArray();
            Assert.Equal(new[] { "Numeric/en-us", "Plate/en-us", "Text/en-us/default", "Text/fr-ca/default" }, registered);
        }
    }
}
