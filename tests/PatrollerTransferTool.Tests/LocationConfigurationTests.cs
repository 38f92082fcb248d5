using System;
using System.IO;
using Lantedor.Qualazo.Tools.PatrollerTransferTool;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Enums;
using Xunit;

namespace PatrollerTransferTool.Tests
{
    /// <summary>
    /// The location page and the settings pages save into Configuration.xml in the current folder,
    /// and MainWindow skips the location page when ToolLocation reads back as an enum name. The
    /// pages themselves hold a WPF Frame and cannot load under Mono, so these tests make the same
    /// XmlConfiguration calls in the order the pages make them.
    /// </summary>
    public class LocationConfigurationTests : IDisposable
    {
        private readonly string m_previousDirectory = Environment.CurrentDirectory;
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "ptt-config-" + Guid.NewGuid().ToString("N"));

        public LocationConfigurationTests()
        {
            Directory.CreateDirectory(m_folder);
            Environment.CurrentDirectory = m_folder;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = m_previousDirectory;
            Directory.Delete(m_folder, true);
        }

        [Fact]
        public void SavedLocation_SurvivesTheRootFolderSave_AndSkipsTheLocationPage()
        {
            // LocationViewModel.SaveLocationInConfig on the first run.
            XmlConfiguration.CreateXmlConfigurationFile();
            XmlConfiguration.SetValue(GlobalConstants.ToolLocationKey, ToolLocation.Patroller.ToString());

            // A settings page saving the root folder later must keep the saved location.
            XmlConfiguration.CreateXmlConfigurationFile();
            XmlConfiguration.SetValue(GlobalConstants.LprmRootFolderKey, @"D:\LPRM");

            // The value MainWindow.LoadPage compares on the next start.
            Assert.Equal(ToolLocation.Patroller.ToString(), XmlConfiguration.GetValue(GlobalConstants.ToolLocationKey));
            Assert.Equal(@"D:\LPRM", XmlConfiguration.GetValue(GlobalConstants.LprmRootFolderKey));
        }

        [Fact]
        public void WithoutConfigurationFile_NothingIsSaved_AndTheLocationIsAskedFor()
        {
            XmlConfiguration.SetValue(GlobalConstants.ToolLocationKey, ToolLocation.Server.ToString());

            Assert.False(File.Exists(GlobalConstants.XmlConfigurationFileName));
            Assert.Equal(string.Empty, XmlConfiguration.GetValue(GlobalConstants.ToolLocationKey));
        }
    }
}
