using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Common;
using Lantedor.QualaZo.Patroller.Core;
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
                SettingsInterop.Clear();
                SettingsInterop.Init(settings);
                SettingsInterop.Init(module);
                var options = new OptionsCollection();
                foreach (var type in new ConfigToolWorkspace().GetPlugins<OptionsExtension>())
                    options.Add((OptionsExtension)Activator.CreateInstance(type));
                options.Load();

                Assert.Equal(new[] { "PatrollerGeneral", "PatrollerOffload", "PatrollerPositioning", "PatrollerUserInterface", "PatrollerUserSettings" },
                    options.Select(extension => extension.Name).OrderBy(name => name));
                Assert.Equal(true, options["PatrollerUserInterface"]["IsReviewDisabled"]);
                Assert.Equal(LocationDisplayType.CoordinateDms, options["PatrollerUserSettings"]["LocationDisplayType"]);
                Assert.True(((XmlSerializableCoordinate)options["PatrollerUserSettings"]["InitialGpsPosition"]).IsEmpty);

                // A change of value reaches the callbacks registered for the option (030's map mode).
                object told = null;
                options["PatrollerUserSettings"].RegisterPropertyChangedCallback("IsMapMode", (d, e) => told = e.NewValue);
                options["PatrollerUserSettings"]["IsMapMode"] = true;
                Assert.Equal(true, told);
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

        // A value changed in the options and saved is written to its setting's file: a fresh load of
        // that file gives it back.
        [Fact]
        public void AnOptionSavedIsReadBackByAFreshLoadOfItsSettingsFile()
        {
            var settings = typeof(SettingsManager).Assembly;
            WriteSettings(settings, "Mobile.Patroller.UserInterface.HideReviewOptions", "False");
            try
            {
                SettingsInterop.Clear();
                SettingsInterop.Init(settings);
                var options = new OptionsCollection { new UserInterfaceOptionsExtension() };
                options.Load();
                options["PatrollerUserInterface"]["IsReviewDisabled"] = true;
                options.Save();

                SettingsInterop.Clear();
                SettingsManager.SettingHideReviewOptions = false;
                SettingsInterop.Init(settings);
                var reloaded = new OptionsCollection { new UserInterfaceOptionsExtension() };
                reloaded.Load();
                Assert.Equal(true, reloaded["PatrollerUserInterface"]["IsReviewDisabled"]);
            }
            finally
            {
                SettingsInterop.Clear();
                SettingsManager.SettingHideReviewOptions = false;
                File.Delete(ConfigFile(settings));
            }
        }

        private static string ConfigFile(Assembly assembly) => Path.ChangeExtension(assembly.Location, ".config");

        private static void WriteSettings(Assembly assembly, string key, string value)
        {
            File.WriteAllText(ConfigFile(assembly), "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings>" +
                "<add key=\"" + key + "\" value=\"" + value + "\" /></appSettings></configuration>");
        }

        // The CurbSense service joins the Config Tool's services only when the licence is in CurbSense mode.
        [Fact]
        public void CurbSenseServiceIsRegisteredOnlyForACurbSenseLicence()
        {
            Assert.Contains(ConfigToolWorkspace.CreateServices(PatrollerInstallationType.CurbSense), service => service is CurbSenseService);
            Assert.DoesNotContain(ConfigToolWorkspace.CreateServices(PatrollerInstallationType.LawEnforcement), service => service is CurbSenseService);
            Assert.Contains(ConfigToolWorkspace.CreateServices(PatrollerInstallationType.LawEnforcement), service => service is ConfigurationService);
        }
    }
}
