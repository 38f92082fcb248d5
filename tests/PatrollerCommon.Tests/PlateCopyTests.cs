using System;
using System.IO;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Facades;
using QualaZo.Mobile.ServerContext.PlateCopy;
using Xunit;
using Vehicle = Lantedor.QualaZo.Common.Entities.Vehicle;

namespace PatrollerCommon.Tests
{
    // Part 005: the plate copy export of a clicked read (its settings and folder put back after).
    public class PlateCopyTests : IDisposable
    {
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "PlateCopy" + Guid.NewGuid().ToString("N"));
        private readonly string m_template = Path.Combine(Path.GetTempPath(), "PlateCopyTemplate" + Guid.NewGuid().ToString("N") + ".xml");
        private readonly Tuple<string, string, string, bool, bool, bool> m_settings = Tuple.Create(PlateCopySettings.TemplateFile, PlateCopySettings.ExportDirectory,
            PlateCopySettings.FileName, PlateCopySettings.UseClipboard, PlateCopySettings.OnlyOnHits, PlateCopySettings.ClearExportedDataOnStartup);

        public PlateCopyTests()
        {
            PlateCopySettings.ExportDirectory = m_folder;
            PlateCopySettings.TemplateFile = m_template;
        }

        public void Dispose()
        {
            PlateCopySettings.TemplateFile = m_settings.Item1;
            PlateCopySettings.ExportDirectory = m_settings.Item2;
            PlateCopySettings.FileName = m_settings.Item3;
            PlateCopySettings.UseClipboard = m_settings.Item4;
            PlateCopySettings.OnlyOnHits = m_settings.Item5;
            PlateCopySettings.ClearExportedDataOnStartup = m_settings.Item6;
            File.Delete(m_template);
            if (Directory.Exists(m_folder))
                Directory.Delete(m_folder, true);
        }

        [Fact]
        public void ClickedReadIsWrittenThroughTheTemplate()
        {
            File.WriteAllText(m_template,
                "<Read plate=\"%Plate%\" state=\"#plate_state#\" time=\"%TIME_LOCAL%{HH:mm}\" date=\"%DATE_LOCAL%\" zone=\"%ZoneName%\" unit=\"%UNIT_NAME%\" " +
                "user=\"%UserName%\" payZone=\"%IsPayZone%\" status=\"%PlateStatus%\" expired=\"%IsPlateExpired%\" gps=\"%GpsX%\" other=\"%NoSuchToken%\" />");
            PlateCopySettings.FileName = "PlateCopy";

            var vehicle = new Vehicle(new DateTime(2026, 3, 4, 14, 5, 9), new Unit("Car 7", Guid.NewGuid()), null, ReadSourceType.None, "ABC123", null)
            {
                State = "QC",
                ZoneFullName = "Zone 1"
            };

            using (var exporter = new PlateCopyExporter())
            {
                Assert.True(exporter.ExportData(vehicle, true, PlateStatus.Expired));
            }

            Assert.Equal(
                "<Read plate=\"ABC123\" state=\"QC\" time=\"14:05\" date=\"2026-03-04\" zone=\"Zone 1\" unit=\"Car 7\" " +
                "user=\"\" payZone=\"True\" status=\"Expired\" expired=\"True\" gps=\"\" other=\"\" />",
                File.ReadAllText(Path.Combine(m_folder, "PlateCopy.xml")));

            // Without pay-by-plate the expiry is unknown and its token is emptied.
            using (var exporter = new PlateCopyExporter())
            {
                Assert.True(exporter.ExportData(vehicle, false, PlateStatus.NotChecked));
            }
            Assert.Contains("payZone=\"False\" status=\"NotChecked\" expired=\"\"", File.ReadAllText(Path.Combine(m_folder, "PlateCopy.xml")));

            // A template that cannot be read fails the export instead of throwing.
            PlateCopySettings.TemplateFile = Path.Combine(m_folder, "missing.xml");
            using (var exporter = new PlateCopyExporter())
            {
                Assert.False(exporter.ExportData(vehicle, false, PlateStatus.NotChecked));
            }
        }

        // The exporter's clean-up of unfilled tokens leaves filled values with % and # whole.
        [Fact]
        public void Filled_values_with_percent_and_hash_signs_are_written_whole()
        {
            File.WriteAllText(m_template, "<Read><Zone>%ZoneName%</Zone><Unit>%UNIT_NAME%</Unit><Other>%NoSuchToken%</Other></Read>");
            PlateCopySettings.FileName = "PlateCopy";
            var vehicle = new Vehicle(DateTime.Now, new Unit("#7", Guid.NewGuid()), null, ReadSourceType.None, "ABC123", null) { ZoneFullName = "50%" };

            using (var exporter = new PlateCopyExporter())
            {
                Assert.True(exporter.ExportData(vehicle, false, PlateStatus.NotChecked));
            }

            Assert.Equal("<Read><Zone>50%</Zone><Unit>#7</Unit><Other></Other></Read>", File.ReadAllText(Path.Combine(m_folder, "PlateCopy.xml")));
        }

        // With "ignore clicks in the hit list and rail view" set, only those clicks export nothing.
        [Fact]
        public void WithOnlyOnHitsAClickInTheHitListIsIgnoredAndOneOnTheLiveHitIsExported()
        {
            File.WriteAllText(m_template, "<Read>%Plate%</Read>");
            PlateCopySettings.FileName = "Read";
            PlateCopySettings.UseClipboard = false;
            PlateCopySettings.OnlyOnHits = true;
            PlateCopySettings.ClearExportedDataOnStartup = false;
            var exported = Path.Combine(m_folder, "Read.xml");
            var read = new Vehicle(DateTime.Now, new Unit("Car 7", Guid.NewGuid()), null, ReadSourceType.MobileCamera, "ABC123", null);

            using (var context = new PlateCopyContext())
            {
                // The source form as PatrollerBusinessLogic.LprImageClicked casts it from the click's source.
                context.HandleLprImageClicked(new LprImageClickedEventArgs((LprImageClickedSourceForm)LprImageClickedSource.ReviewHit, read));
                Assert.False(File.Exists(exported));

                context.HandleLprImageClicked(new LprImageClickedEventArgs((LprImageClickedSourceForm)LprImageClickedSource.LiveHit, read));
                Assert.Equal("<Read>ABC123</Read>", File.ReadAllText(exported));
            }
        }
    }
}
