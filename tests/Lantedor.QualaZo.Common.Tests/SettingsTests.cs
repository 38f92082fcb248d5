using System.IO;
using System.Reflection;
using Lantedor.LicensePlateManagement.Common.Configuration;
using Lantedor.QualaZo.Common.Configuration;
using QualaZo.Common.Settings;
using Xunit;

namespace Lantedor.QualaZo.Common.Tests
{
    public static class TestSettings
    {
        [Settings("UnitTests.Odometry.Scale")]
        public static int Scale = 10;

        [Settings("UnitTests.Fines.Amount")]
        public static decimal Amount = 1.5m;
    }

    public class SettingsTests
    {
        // Saving goes through AssemblySetting.SaveXml, whose body also names WPF's MessageBox, so
        // it cannot run under Mono; the file it writes is given here by hand.
        [Fact]
        public void SettingIsLoadedFromTheConfigFileAndChangedByPath()
        {
            var assembly = Assembly.GetExecutingAssembly();
            var configFile = assembly.Location.Substring(0, assembly.Location.LastIndexOf('.') + 1) + "config";
            File.WriteAllText(configFile,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings>" +
                "<add key=\"UnitTests.Odometry.Scale\" value=\"42\" /><add key=\"UnitTests.Fines.Amount\" value=\"12.25\" /></appSettings></configuration>");
            SettingsInterop.Clear();
            try
            {
                SettingsInterop.Init(assembly);
                Assert.Equal(42, TestSettings.Scale);
                Assert.Equal(12.25m, TestSettings.Amount);

                SettingsInterop.SetSettingValue("UnitTests.Odometry.Scale", "7", false);
                Assert.Equal(7, TestSettings.Scale);
                Assert.Throws<System.ArgumentException>(() => SettingsInterop.SetSettingValue("UnitTests.Unknown", "1", false));
            }
            finally
            {
                SettingsInterop.Clear();
                File.Delete(configFile);
                TestSettings.Scale = 10;
                TestSettings.Amount = 1.5m;
            }
        }

        // A custom setting is plain text: "&" and "<" are stored and read back as they were given.
        [Fact]
        public void CustomSettingKeepsTextWithMarkupCharacters()
        {
            var file = Path.GetTempFileName();
            File.Delete(file);
            AppConfigManagerCustom.Filename = file;
            try
            {
                AppConfigManagerCustom.SetSectionValue("Owner", "first");
                AppConfigManagerCustom.SetSectionValue("Owner", "Smith & Sons <QC>");
                AppConfigManagerCustom.SetSectionArrayValues("Unit", new[] { "A & B" });

                Assert.Equal("Smith & Sons <QC>", AppConfigManagerCustom.GetSectionValue("Owner"));
                Assert.Equal(new[] { "A & B" }, AppConfigManagerCustom.GetSectionArrayValues("Unit"));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
