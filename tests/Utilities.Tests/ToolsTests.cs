using System.Linq;
using Lantedor.QualaZo.Common.Configuration;
using QualaZo.Mobile.ServerContext.HitExport;
using Xunit;

namespace Utilities.Tests
{
    public class ToolsTests
    {
        // The settings scanner finds the six hit-export settings and sets them from the
        // assembly's .config file, leaving the others at their defaults.
        [Fact]
        public void HitExportSettingsAreReadFromTheAssemblyConfig()
        {
            var assembly = typeof(HitExportSettings).Assembly;
            var file = assembly.Location.Substring(0, assembly.Location.LastIndexOf('.') + 1) + "config";
            System.IO.File.WriteAllText(file,
                "<configuration><appSettings>" +
                "<add key=\"Mobile.Context.HitExport.Name of the created XML file\" value=\"Lot7.xml\" />" +
                "</appSettings></configuration>");
            try
            {
                var settings = new AssemblySetting(assembly);

                Assert.Equal(6, settings.Variables.Count(v => v.Path.StartsWith(HitExportSettings.HitExportCombinedPrefix)));
                Assert.Equal("Lot7.xml", HitExportSettings.FileName);
                Assert.True(HitExportSettings.ClearExportedDataOnStartup);
                Assert.False(HitExportSettings.CreateFileOnAccept);
            }
            finally
            {
                System.IO.File.Delete(file);
            }
        }
    }
}
