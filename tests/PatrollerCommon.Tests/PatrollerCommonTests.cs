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

        // "Ctrl", the short name the shortcut file's converter check accepts, files the shortcut
        // under Control rather than leaving it without a modifier.
        [Fact]
        public void ShortcutCtrlModifierIsFiledAsControl()
        {
            Assert.Equal((ModifierKeys.Shift, ModifierKeys.Control, ModifierKeys.None),
                PatrollerShortcutCommands.GetModifierKeys("Ctrl+Shift".Split('+')));
        }

        // A task declared without a category (it stays off the home page) reads as one with an
        // empty category.
        [Fact]
        public void TaskWithoutCategoryHasAnEmptyCategory()
        {
            var task = new Lantedor.QualaZo.Patroller.Common.Tasks.TaskAttribute("7d1f3c2a-5b7e-4c1d-9a8e-2f4b6c8d0e1f", "STR_TITLE", null);

            Assert.Equal(Guid.Empty, task.Category);
            Assert.Equal(new Guid("7d1f3c2a-5b7e-4c1d-9a8e-2f4b6c8d0e1f"), task.Guid);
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
