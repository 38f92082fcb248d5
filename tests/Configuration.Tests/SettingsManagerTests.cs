using System;
using System.IO;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Configuration;
using QualaZo.Common.Settings;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Configuration.Tests
{
    public class SettingsManagerTests
    {
        // The loader fills the settings from the config file beside the assembly; the obsolete
        // images-database folder setting deletes the old tire image databases it points at.
        [Fact]
        public void SettingsAreLoadedFromTheConfigFileAndOldTireImageDatabasesDeleted()
        {
            var assembly = typeof(SettingsManager).Assembly;
            var configFile = Path.ChangeExtension(assembly.Location, ".config");
            var imagesFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            File.WriteAllText(Path.Combine(imagesFolder, "Unit1TireImages.db"), "");
            File.WriteAllText(Path.Combine(imagesFolder, "Reads.db"), "");
            File.WriteAllText(configFile,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings>" +
                "<add key=\"Hit.DataSharing.RegistrationId\" value=\"unit-7\" />" +
                "<add key=\"Database.SQL2005.ImagesDatabaseFolder\" value=\"" + imagesFolder + "\" />" +
                "</appSettings></configuration>");
            try
            {
                SettingsInterop.Init(assembly);

                Assert.Equal("unit-7", SettingsManager.SettingPlateLinkRegistrationId);
                Assert.Equal(new[] { Path.Combine(imagesFolder, "Reads.db") }, Directory.GetFiles(imagesFolder));
            }
            finally
            {
                File.Delete(configFile);
                Directory.Delete(imagesFolder, true);
            }
        }

        // Options.config (beside the tests) makes this a standalone law-enforcement installation
        // with maps: the static constructor reads it and the settings follow it.
        [Fact]
        public void InstallationTypeFromTheOptionsFileGatesTheSettings()
        {
            Assert.Equal(PatrollerInstallationType.LawEnforcement | PatrollerInstallationType.Standalone | PatrollerInstallationType.SupportsMapInfo,
                SettingsManager.InstallationType);
            Assert.True(SettingsManager.UseMaps);
            Assert.Equal(MappingMethodType.CalveRix, SettingsManager.SettingMappingMethod);
            Assert.Equal(0, SettingsManager.SettingMaxLogoutDuration);
            Assert.Equal(new PlateLinkUrls().StsUri, SettingsManager.SettingStsUri);
            Assert.Equal(ReadType.Standard, SettingsManager.ReadType);

            // Standalone: no login type to choose and no WCF service.
            SettingsManager.SettingLogin = LoginType.SecureLoginNameAndPassword;
            Assert.Equal(LoginType.NoLogin, SettingsManager.SettingLogin);
            SettingsManager.SettingEnableWCFService = true;
            Assert.False(SettingsManager.SettingEnableWCFService);

            // Law enforcement only: real-time read retention applies.
            SettingsManager.SettingsRealTimeReadRetention = true;
            Assert.True(SettingsManager.IsRealTimeReadRetentionEnabled);
        }

        [Fact]
        public void HitsAreAutoAcceptedAndBypassedPerHitType()
        {
            SettingsManager.SettingAutoAcceptPermitHit = true;
            SettingsManager.SettingAutoAcceptOvertimeHit = false;
            SettingsManager.SettingEnforceAfterAcceptOvertimeHit = true;

            Assert.True(SettingsManager.IsAutoAcceptingHit(HitType.Permit));
            Assert.False(SettingsManager.IsAutoAcceptingHit(HitType.Overtime));
            Assert.True(SettingsManager.IsByPassingEnforcementHit(HitType.Overtime));
            Assert.False(SettingsManager.IsByPassingEnforcementHit(HitType.Permit));
        }

        [Fact]
        public void RejectReasonsLoseOnlyEmptyEntries()
        {
            Assert.Equal(new[] { "A", " ", "A" }, SettingsManager.CheckReasonsValidity(new[] { "A", null, "", " ", "A" }));
            Assert.Null(SettingsManager.CheckReasonsValidity(null));
        }
    }
}
