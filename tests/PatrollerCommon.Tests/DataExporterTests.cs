using System;
using System.IO;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Facades;
using QualaZo.Mobile.ServerContext.PlateCopy;
using Xunit;
using Vehicle = Lantedor.QualaZo.Common.Entities.Vehicle;

namespace PatrollerCommon.Tests
{
    // Part 005: the exporter's clean-up of unfilled tokens (the plate copy settings put back after).
    public class DataExporterTests : IDisposable
    {
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "DataExporter" + Guid.NewGuid().ToString("N"));
        private readonly Tuple<string, string, string> m_settings = Tuple.Create(PlateCopySettings.TemplateFile, PlateCopySettings.ExportDirectory, PlateCopySettings.FileName);

        public void Dispose()
        {
            PlateCopySettings.TemplateFile = m_settings.Item1;
            PlateCopySettings.ExportDirectory = m_settings.Item2;
            PlateCopySettings.FileName = m_settings.Item3;
            if (Directory.Exists(m_folder))
                Directory.Delete(m_folder, true);
        }

        [Fact]
        public void Filled_values_with_percent_and_hash_signs_are_written_whole()
        {
            Directory.CreateDirectory(m_folder);
            PlateCopySettings.TemplateFile = Path.Combine(m_folder, "template.xml");
            PlateCopySettings.ExportDirectory = m_folder;
            PlateCopySettings.FileName = "PlateCopy";
            File.WriteAllText(PlateCopySettings.TemplateFile, "<Read><Zone>%ZoneName%</Zone><Unit>%UNIT_NAME%</Unit><Other>%NoSuchToken%</Other></Read>");
            var vehicle = new Vehicle(DateTime.Now, new Unit("#7", Guid.NewGuid()), null, ReadSourceType.None, "ABC123", null) { ZoneFullName = "50%" };

            using (var exporter = new PlateCopyExporter())
            {
                Assert.True(exporter.ExportData(vehicle, false, PlateStatus.NotChecked));
            }

            Assert.Equal("<Read><Zone>50%</Zone><Unit>#7</Unit><Other></Other></Read>", File.ReadAllText(Path.Combine(m_folder, "PlateCopy.xml")));
        }
    }
}
