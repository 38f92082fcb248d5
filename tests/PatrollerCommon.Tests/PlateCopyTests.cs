using System;
using System.IO;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using QualaZo.Mobile.ServerContext.PlateCopy;
using Xunit;

namespace PatrollerCommon.Tests
{
    // Part 005: the plate copy export of a clicked read.
    public class PlateCopyTests
    {
        [Fact]
        public void ClickedReadIsWrittenThroughTheTemplate()
        {
            var folder = Path.Combine(Path.GetTempPath(), "PlateCopy" + Guid.NewGuid().ToString("N"));
            var template = Path.Combine(Path.GetTempPath(), "PlateCopyTemplate" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(template,
                "<Read plate=\"%Plate%\" state=\"#plate_state#\" time=\"%TIME_LOCAL%{HH:mm}\" date=\"%DATE_LOCAL%\" zone=\"%ZoneName%\" unit=\"%UNIT_NAME%\" " +
                "user=\"%UserName%\" payZone=\"%IsPayZone%\" status=\"%PlateStatus%\" expired=\"%IsPlateExpired%\" gps=\"%GpsX%\" other=\"%NoSuchToken%\" />");
            PlateCopySettings.ExportDirectory = folder;
            PlateCopySettings.TemplateFile = template;
            PlateCopySettings.FileName = "PlateCopy";

            var vehicle = new Vehicle(new DateTime(2026, 3, 4, 14, 5, 9), new Unit("Car 7", Guid.NewGuid()), null, ReadSourceType.None, "ABC123", null)
            {
                State = "QC",
                ZoneFullName = "Zone 1"
            };

            try
            {
                using (var exporter = new PlateCopyExporter())
                {
                    Assert.True(exporter.ExportData(vehicle, true, PlateStatus.Expired));
                }

                Assert.Equal(
                    "<Read plate=\"ABC123\" state=\"QC\" time=\"14:05\" date=\"2026-03-04\" zone=\"Zone 1\" unit=\"Car 7\" " +
                    "user=\"\" payZone=\"True\" status=\"Expired\" expired=\"True\" gps=\"\" other=\"\" />",
                    File.ReadAllText(Path.Combine(folder, "PlateCopy.xml")));

                // Without pay-by-plate the expiry is unknown and its token is emptied.
                using (var exporter = new PlateCopyExporter())
                {
                    Assert.True(exporter.ExportData(vehicle, false, PlateStatus.NotChecked));
                }
                Assert.Contains("payZone=\"False\" status=\"NotChecked\" expired=\"\"", File.ReadAllText(Path.Combine(folder, "PlateCopy.xml")));

                // A template that cannot be read fails the export instead of throwing.
                PlateCopySettings.TemplateFile = Path.Combine(folder, "missing.xml");
                using (var exporter = new PlateCopyExporter())
                {
                    Assert.False(exporter.ExportData(vehicle, false, PlateStatus.NotChecked));
                }
            }
            finally
            {
                File.Delete(template);
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }
    }
}
