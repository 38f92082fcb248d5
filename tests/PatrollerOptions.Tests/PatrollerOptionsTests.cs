using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Common;
using Lantedor.QualaZo.Patroller.Module;
using Lantedor.QualaZo.Patroller.Module.Options;
using Lantedor.Workspace.Options;
using QualaZo.Common.Settings;
using Xunit;
using ConfigToolWorkspace = Lantedor.QualaZo.PatrollerConfigTool.Workspace;

namespace PatrollerOptions.Tests
{
    public class PatrollerOptionsTests
    {
        // The Config Tool finds the module's options extensions through Patroller.Modules.xml, and each
        // option is loaded from the settings file of the setting it stands for. Saving goes through
        // AssemblySetting.SaveXml, which shows WPF's MessageBox on a scope change; it runs apart for
        // Mono's missing WPF; the files are given here by hand, and the save is tested below.
        [Fact]
        public void OptionsFoundThroughTheModulesFileAreLoadedFromTheirSettingsFiles()
        {
            var settings = typeof(SettingsManager).Assembly;
            var module = typeof(UserSettingsOptionsExtension).Assembly;
            WriteSettings(settings, "Mobile.Patroller.UserInterface.HideReviewOptions", "True");
            WriteSettings(module, "Mobile.Patroller.UserSettings.LocationDisplayType", "CoordinateDms");
            try
            {
                var options = LoadOptions(settings, module);

                Assert.Equal(new[] { "PatrollerGeneral", "PatrollerOffload", "PatrollerPositioning", "PatrollerUserInterface", "PatrollerUserSettings" },
                    options.Select(extension => extension.Name).OrderBy(name => name));
                Assert.Equal(true, options["PatrollerUserInterface"]["IsReviewDisabled"]);
                Assert.Equal(LocationDisplayType.CoordinateDms, options["PatrollerUserSettings"]["LocationDisplayType"]);
                Assert.True(((XmlSerializableCoordinate)options["PatrollerUserSettings"]["InitialGpsPosition"]).IsEmpty);
            }
            finally
            {
                SettingsInterop.Clear();
                SettingsManager.SettingHideReviewOptions = false;
                UserSettingsOptionsExtension.SettingLocationDisplayType = LocationDisplayType.GeodecodedAddress;
                File.Delete(ConfigFile(settings));
                File.Delete(ConfigFile(module));
            }
        }

        // Save writes all five pages (as the options view of 030 and 031 does, page by page) to their
        // settings' files, the map's initial position and the map engine's bytes among them: a fresh
        // load gives each value back, a whole number above its maximum as that maximum.
        [Fact]
        public void AllPagesSavedAreReadBackByAFreshLoad()
        {
            var settings = typeof(SettingsManager).Assembly;
            var module = typeof(UserSettingsOptionsExtension).Assembly;
            WriteSettings(settings, "Mobile.Patroller.UserInterface.HideReviewOptions", "False");
            WriteSettings(module, "Mobile.Patroller.UserSettings.InitialGpsPosition", "");
            try
            {
                var options = LoadOptions(settings, module);
                options["PatrollerUserInterface"]["IsReviewDisabled"] = true;
                options["PatrollerUserSettings"]["InitialGpsPosition"] = XmlSerializableCoordinate.Parse("45.5,-73.25");
                options["PatrollerPositioning"]["PatrollerMapEngineOptions"] = new byte[] { 1, 2, 3 };
                options["PatrollerUserSettings"]["VolumeAtStartup"] = 150;
                foreach (var extension in options)
                    extension.Save();

                ResetSettings();
                var reloaded = LoadOptions(settings, module);
                Assert.Equal(true, reloaded["PatrollerUserInterface"]["IsReviewDisabled"]);
                Assert.Equal("45.5,-73.25", reloaded["PatrollerUserSettings"]["InitialGpsPosition"].ToString());
                Assert.Equal(new byte[] { 1, 2, 3 }, reloaded["PatrollerPositioning"]["PatrollerMapEngineOptions"]);
                Assert.Equal(100, reloaded["PatrollerUserSettings"]["VolumeAtStartup"]);
            }
            finally
            {
                ResetSettings();
                File.Delete(ConfigFile(settings));
                File.Delete(ConfigFile(module));
            }
        }

        // The options extensions the Config Tool finds through Patroller.Modules.xml, loaded from
        // freshly read settings files.
        private static OptionsCollection LoadOptions(Assembly settings, Assembly module)
        {
            SettingsInterop.Clear();
            SettingsInterop.Init(settings);
            SettingsInterop.Init(module);
            var options = new OptionsCollection();
            foreach (var type in new ConfigToolWorkspace().GetPlugins<OptionsExtension>())
                options.Add((OptionsExtension)Activator.CreateInstance(type));
            options.Load();
            return options;
        }

        private static void ResetSettings()
        {
            SettingsInterop.Clear();
            SettingsManager.SettingHideReviewOptions = false;
            UserSettingsOptionsExtension.SettingInitialGpsPosition = string.Empty;
            PositioningOptionsExtension.SettingPatrollerMapEngineOptions = string.Empty;
            UserSettingsOptionsExtension.SettingVolumeAtStartup = 100;
        }

        private static string ConfigFile(Assembly assembly) => Path.ChangeExtension(assembly.Location, ".config");

        private static void WriteSettings(Assembly assembly, string key, string value)
        {
            File.WriteAllText(ConfigFile(assembly), "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings>" +
                "<add key=\"" + key + "\" value=\"" + value + "\" /></appSettings></configuration>");
        }
    }
}
