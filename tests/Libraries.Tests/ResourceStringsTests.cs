using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using Lantedor.QualaZo.Resource.Strings;
using Lantedor.QualaZo.Resource.Strings.Configuration;
using Xunit;

namespace Libraries.Tests
{
    public class ResourceStringsTests
    {
        [Fact]
        public void SavedCultureIsLoadedBackAndApplied()
        {
            // The language file goes to a temporary folder (ApplicationData follows XDG_CONFIG_HOME under Mono).
            var configHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
            var file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Lantedor", "QualaZo", "Language.txt");
            var uiCulture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                LanguageHelper.SaveCulture(LanguageHelper.HebrewCulture);
                Assert.Equal(LanguageHelper.HebrewCulture, LanguageHelper.LoadCulture());

                LanguageHelper.Initialize();
                Assert.Equal("he-IL", LanguageHelper.CurrentCulture.Name);
                Assert.Equal("he-IL", Language.Culture.Name);
                Assert.Equal("he-IL", Thread.CurrentThread.CurrentUICulture.Name);
                Assert.Equal("No cameras are configured.", LanguageHelper.GetString("STE_PATROLLER_DIAGNOSTICS_CAMERAS_NOT_CONFIGURED"));

                // The language given on the command line stays over the saved one.
                LanguageHelper.OverrideLanguage(LanguageHelper.GermanCulture);
                LanguageHelper.Initialize();
                Assert.Equal("de-DE", LanguageHelper.CurrentCulture.Name);

                // A saved name that is no culture gives English.
                File.WriteAllText(file, "not-a-culture");
                Assert.Equal(LanguageHelper.EnglishCulture, LanguageHelper.LoadCulture());
            }
            finally
            {
                LanguageHelper.OverrideLanguage(LanguageHelper.EnglishCulture);
                typeof(LanguageHelper).GetField("s_overrideCulture", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
                Directory.Delete(folder, true);
                Thread.CurrentThread.CurrentUICulture = uiCulture;
                CultureInfo.DefaultThreadCurrentUICulture = null;
            }
        }

        [Fact]
        public void CurrentConfigurationIsReadFromTheProgramFolder()
        {
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationBase.FileName);
            File.WriteAllText(file,
                "<ConfigurationBase xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:type=\"PatrollerConfiguration\">" +
                "<Presentation><EnableVirtualKeyboard>true</EnableVirtualKeyboard><KeyboardCultures>fr-CA;en-US</KeyboardCultures></Presentation>" +
                "<Mapping><GpsLatitudePrecision>7</GpsLatitudePrecision></Mapping>" +
                "<Sharps><MinimumTimeChange>1500</MinimumTimeChange></Sharps></ConfigurationBase>");
            try
            {
                var configuration = ConfigurationBase.GetCurrentConfiguration() as PatrollerConfiguration;

                Assert.NotNull(configuration);
                Assert.True(configuration.Presentation.EnableVirtualKeyboard);
                Assert.Equal("fr-CA;en-US", configuration.Presentation.KeyboardCultures);
                Assert.Equal(7, configuration.Mapping.GpsLatitudePrecision);
                Assert.Equal(25, configuration.Mapping.RepositionOffset);
                Assert.Equal(1500, configuration.Sharps.MinimumTimeChange);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
