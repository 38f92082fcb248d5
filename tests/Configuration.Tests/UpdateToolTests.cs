using System;
using System.Data.SqlClient;
using System.IO;
using System.Xml;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Configuration;
using Lantedor.Upgrades;
using QualaZo.Common.Settings;
using Xunit;

namespace Configuration.Tests
{
    /// <summary>
    /// The update tool's command-line modes, run through its Main on folders made for each test.
    /// </summary>
    public class UpdateToolTests : IDisposable
    {
        private const string ConfigurationFileName = "Lantedor.QualaZo.Configuration.config";
        private readonly string m_folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        public void Dispose()
        {
            Directory.Delete(m_folder, true);
        }

        private static int Run(params string[] args)
        {
            var program = typeof(OptionsFilesUpgradeTo60).Assembly.GetType("QualaZo.Settings.UpdateTool.Program");
            return (int)program.GetMethod("Main").Invoke(null, new object[] { args });
        }

        private void WriteConfig(string fileName, string settings)
        {
            File.WriteAllText(Path.Combine(m_folder, fileName),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings>" + settings + "</appSettings></configuration>");
        }

        private string ReadSetting(string key, string fileName = ConfigurationFileName)
        {
            var doc = new XmlDocument();
            doc.Load(Path.Combine(m_folder, fileName));
            return ((XmlElement)doc.SelectSingleNode("//appSettings/add[@key='" + key + "']"))?.GetAttribute("value");
        }

        // The exit code is the installation type: from Options.config when it has one, else
        // inferred from the configuration, else law enforcement.
        [Fact]
        public void InstallationTypeIsReturnedAsTheExitCode()
        {
            Assert.Equal((int)PatrollerInstallationType.LawEnforcement, Run("-it", m_folder));

            WriteConfig(ConfigurationFileName,
                "<add key=\"Zone.ZoneMode\" value=\"University\" /><add key=\"Mapping.Maps.UseMaps\" value=\"True\" />");
            Assert.Equal((int)(PatrollerInstallationType.UniversityParkingEnforcement | PatrollerInstallationType.SupportsMapInfo), Run("-it", m_folder));

            WriteConfig(ConfigurationFileName, "<add key=\"Hit.Overtime.UseOvertime\" value=\"OvertimeWithTireImages\" />");
            Assert.Equal((int)PatrollerInstallationType.CityParkingEnforcementWithWheelImaging, Run("-it", m_folder));

            WriteConfig("Options.config", "<add key=\"Options\" value=\"CityParkingEnforcement, SupportsMapInfo\" />");
            Assert.Equal((int)(PatrollerInstallationType.CityParkingEnforcement | PatrollerInstallationType.SupportsMapInfo), Run("-it", m_folder));
        }

        [Fact]
        public void DatabaseNameIsWrittenToTheConfiguration()
        {
            Assert.Equal(0, Run("-dn", "Patroller1", "-d", m_folder));
            Assert.Equal("Patroller1", ReadSetting("Database.SQL2005.DatabaseNameMobile"));
        }

        // Without credentials Windows authentication is used; with them, the password is stored
        // encrypted for the machine.
        [Fact]
        public void ConnectionStringGetsTheDataSourceAndCredentials()
        {
            Assert.Equal(0, Run("-d", m_folder, "-ds", "db-host\\SQLEXPRESS"));
            var connection = new SqlConnectionStringBuilder(ReadSetting("Database.SQL2005.ConnectionStringGeneric"));
            Assert.Equal("db-host\\SQLEXPRESS", connection.DataSource);
            Assert.True(connection.IntegratedSecurity);

            Assert.Equal(0, Run("-p", "patrol", "secret", "-d", m_folder, "-ds", "db-host"));
            connection = new SqlConnectionStringBuilder(ReadSetting("Database.SQL2005.ConnectionStringGeneric"));
            Assert.False(connection.IntegratedSecurity);
            Assert.Equal("patrol", connection.UserID);
            Assert.StartsWith("ENC:", connection.Password);
            Assert.DoesNotContain("secret", connection.Password);
        }

        [Fact]
        public void ClearingEmptiesThePlateLinkRegistration()
        {
            WriteConfig(ConfigurationFileName, "<add key=\"Hit.DataSharing.RegistrationId\" value=\"unit-7\" />");

            Assert.Equal(0, Run("-c", m_folder));
            Assert.Equal(string.Empty, ReadSetting("Hit.DataSharing.RegistrationId"));
        }

        // 6.0 to 6.8, each step on what the one before wrote: 6.1 turns the ICU flag into the
        // navigation equipment, 6.4 adds the map correction threshold that equipment calls for,
        // 6.7 encrypts the SQL password through the Patroller settings (they and their file beside the
        // tests put back as they were after), and the installation type gets its flag 2 once: 4 is 6.
        [Fact]
        public void UpgradeStepsBuildOnEachOtherAndEncryptThePassword()
        {
            var source = Directory.CreateDirectory(Path.Combine(m_folder, "source")).FullName;
            File.WriteAllText(Path.Combine(source, "Options.config"),
                "<configuration><appSettings><add key=\"Options\" value=\"4\" /></appSettings></configuration>");
            File.WriteAllText(Path.Combine(source, "Lantedor.QualaZo.Patroller.Core.config"),
                "<configuration><appSettings><add key=\"IO.Services.Icu.UseIcu\" value=\"True\" /></appSettings></configuration>");
            File.WriteAllText(Path.Combine(source, ConfigurationFileName), "<configuration><appSettings><add key=\"Database.SQL2005.ConnectionStringGeneric\" "
                + "value=\"Data Source=db-host;User ID=patrol;Password=secret\" /></appSettings></configuration>");
            var connectionStringFormat = SettingsManager.SettingConnectionStringFormat;
            var settingsFile = Path.ChangeExtension(typeof(SettingsManager).Assembly.Location, ".config");
            try
            {
                KeepingFile(settingsFile, () => Assert.Equal(0, Run("-s", source, "-d", m_folder, "-mc", "-sv", "6.0", "-dv", "6.8")));
            }
            finally
            {
                SettingsInterop.Clear();
                SettingsManager.SettingConnectionStringFormat = connectionStringFormat;
            }

            Assert.Equal("InternalNavBox", ReadSetting("Mobile.Patroller.Navigation.NavEquipmentType", "Lantedor.QualaZo.Patroller.Core.config"));
            Assert.Equal("0.1", ReadSetting("Mapping.Mobile.MapEngine.MapCorrection.ConfidenceValueThreshold"));
            var password = new SqlConnectionStringBuilder(ReadSetting("Database.SQL2005.ConnectionStringGeneric")).Password;
            Assert.StartsWith("ENC:", password);
            Assert.DoesNotContain("secret", password);
            Assert.Equal(6, Run("-it", m_folder));
        }

        // The 6.6 step is the one that encrypts the SQL password, so an upgrade to 6.7 already
        // stores it encrypted.
        [Fact]
        public void UpgradeFrom66To67EncryptsThePassword()
        {
            var source = Directory.CreateDirectory(Path.Combine(m_folder, "source")).FullName;
            File.WriteAllText(Path.Combine(source, ConfigurationFileName), "<configuration><appSettings><add key=\"Database.SQL2005.ConnectionStringGeneric\" "
                + "value=\"Data Source=db-host;User ID=patrol;Password=secret\" /></appSettings></configuration>");
            var connectionStringFormat = SettingsManager.SettingConnectionStringFormat;
            try
            {
                KeepingFile(Path.ChangeExtension(typeof(SettingsManager).Assembly.Location, ".config"),
                    () => Assert.Equal(0, Run("-s", source, "-d", m_folder, "-mc", "-sv", "6.6", "-dv", "6.7")));
            }
            finally
            {
                SettingsInterop.Clear();
                SettingsManager.SettingConnectionStringFormat = connectionStringFormat;
            }

            Assert.StartsWith("ENC:", new SqlConnectionStringBuilder(ReadSetting("Database.SQL2005.ConnectionStringGeneric")).Password);
        }

        // A comment among the Patroller core settings is passed over by the 6.1 step.
        [Fact]
        public void UpgradeTo61ReadsTheCoreSettingsAroundAComment()
        {
            var source = Directory.CreateDirectory(Path.Combine(m_folder, "source")).FullName;
            File.WriteAllText(Path.Combine(source, "Lantedor.QualaZo.Patroller.Core.config"),
                "<configuration><appSettings><!-- navigation --><add key=\"IO.Services.Icu.UseIcu\" value=\"True\" /></appSettings></configuration>");

            Assert.Equal(0, Run("-s", source, "-d", m_folder, "-mc", "-sv", "6.0", "-dv", "6.1"));
            Assert.Equal("InternalNavBox", ReadSetting("Mobile.Patroller.Navigation.NavEquipmentType", "Lantedor.QualaZo.Patroller.Core.config"));
        }

        // "-cfg university -ct sharp" applies two of the presets shipped in the tool's Config folder,
        // each copied over the tool's own config (put back after); "-cfg maps" and
        // "-cfg mobilelicenseplateinventory" find theirs there too.
        [Fact]
        public void FreshInstallWritesThePresetValues()
        {
            var other = Directory.CreateDirectory(Path.Combine(m_folder, "other")).FullName;
            KeepingFile(Path.ChangeExtension(typeof(OptionsFilesUpgradeTo60).Assembly.Location, ".config"), () =>
            {
                Assert.Equal(0, Run("-cfg", "university", "-ct", "sharp", "-d", m_folder));
                Assert.Equal(0, Run("-cfg", "maps", "-d", m_folder));
                Assert.Equal(0, Run("-cfg", "mobilelicenseplateinventory", "-d", other));
            });

            Assert.Equal("University", ReadSetting("Zone.ZoneMode"));
            Assert.Equal("Sharp", ReadSetting("Mobile.IMM.SourceType"));
            Assert.Equal("True", ReadSetting("Mapping.Maps.UseMaps"));
            Assert.Equal("MLPI", ReadSetting("Zone.ZoneMode", Path.Combine("other", ConfigurationFileName)));
        }

        // A file beside the tests that the tool rewrites is put back as it was (or removed) after.
        private static void KeepingFile(string file, Action run)
        {
            var kept = File.Exists(file) ? File.ReadAllBytes(file) : null;
            try
            {
                run();
            }
            finally
            {
                if (kept != null)
                    File.WriteAllBytes(file, kept);
                else
                    File.Delete(file);
            }
        }
    }
}
