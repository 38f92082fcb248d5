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
    // Part 005: with "ignore clicks in the hit list and rail view" set, only those clicks export nothing.
    public class PlateCopyFilterTests
    {
        [Fact]
        public void WithOnlyOnHitsAClickInTheHitListIsIgnoredAndOneOnTheLiveHitIsExported()
        {
            var folder = Path.Combine(Path.GetTempPath(), "PlateCopyFilter" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var template = Path.Combine(folder, "Template.xml");
            File.WriteAllText(template, "<Read>%Plate%</Read>");
            var settings = Tuple.Create(PlateCopySettings.TemplateFile, PlateCopySettings.ExportDirectory, PlateCopySettings.FileName, PlateCopySettings.UseClipboard, PlateCopySettings.OnlyOnHits, PlateCopySettings.ClearExportedDataOnStartup);
            PlateCopySettings.TemplateFile = template;
            PlateCopySettings.ExportDirectory = folder;
            PlateCopySettings.FileName = "Read";
            PlateCopySettings.UseClipboard = false;
            PlateCopySettings.OnlyOnHits = true;
            PlateCopySettings.ClearExportedDataOnStartup = false;
            var exported = Path.Combine(folder, "Read.xml");
            var read = new Vehicle(DateTime.Now, new Unit("Car 7", Guid.NewGuid()), null, ReadSourceType.MobileCamera, "ABC123", null);
            try
            {
                using (var context = new PlateCopyContext())
                {
                    // The source form as PatrollerBusinessLogic.LprImageClicked casts it from the click's source.
                    context.HandleLprImageClicked(new LprImageClickedEventArgs((LprImageClickedSourceForm)LprImageClickedSource.ReviewHit, read));
                    Assert.False(File.Exists(exported));

                    context.HandleLprImageClicked(new LprImageClickedEventArgs((LprImageClickedSourceForm)LprImageClickedSource.LiveHit, read));
                    Assert.Equal("<Read>ABC123</Read>", File.ReadAllText(exported));
                }
            }
            finally
            {
                PlateCopySettings.TemplateFile = settings.Item1;
                PlateCopySettings.ExportDirectory = settings.Item2;
                PlateCopySettings.FileName = settings.Item3;
                PlateCopySettings.UseClipboard = settings.Item4;
                PlateCopySettings.OnlyOnHits = settings.Item5;
                PlateCopySettings.ClearExportedDataOnStartup = settings.Item6;
                Directory.Delete(folder, true);
            }
        }
    }
}
