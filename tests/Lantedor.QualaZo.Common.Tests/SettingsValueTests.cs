using System.IO;
using System.Reflection;
using QualaZo.Common.Settings;
using Xunit;

namespace Lantedor.QualaZo.Common.Tests
{
    public static class DecimalTestSettings
    {
        [Settings("UnitTests.Fines.Amount")]
        public static decimal Amount = 1.5m;
    }

    public class SettingsValueTests
    {
        [Fact]
        public void DecimalSettingIsLoadedFromTheConfigFile()
        {
            var assembly = Assembly.GetExecutingAssembly();
            var configFile = assembly.Location.Substring(0, assembly.Location.LastIndexOf('.') + 1) + "config";
            File.WriteAllText(configFile,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings>" +
                "<add key=\"UnitTests.Fines.Amount\" value=\"12.25\" /></appSettings></configuration>");
            SettingsInterop.Clear();
            try
            {
                SettingsInterop.Init(assembly);
                Assert.Equal(12.25m, DecimalTestSettings.Amount);
            }
            finally
            {
                SettingsInterop.Clear();
                File.Delete(configFile);
                DecimalTestSettings.Amount = 1.5m;
            }
        }
    }
}
