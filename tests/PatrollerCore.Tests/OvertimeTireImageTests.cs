using System;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.Patroller.Core;
using Lantedor.QualaZo.Patroller.Core.Communication.Adapters;
using Lantedor.QualaZo.Patroller.Core.Net;
using Lantedor.QualaZo.Patroller.Core.UI;
using Moq;
using Xunit;

namespace PatrollerCore.Tests
{
    // Part 015: the tire images the officer chose for an overtime hit are kept with its two reads.
    public class OvertimeTireImageTests
    {
        [Fact]
        public void TireImagesChosenForAnEnforcedOvertimeHitAreKeptWithBothReads()
        {
            // Joined as PatrollerBusinessLogic joins them (AddToEventHubs: its hit hub), which does
            // not load under Mono: the overtime hit form provides, the database adapter listens;
            // SQL Server (IDatabaseInterop) is replaced.
            var hub = new EventHub<IHitProvider, IHitListener>();
            var engine = new Mock<IProviderProvider> { DefaultValue = DefaultValue.Mock };
            engine.Setup(p => p.AddToEventHubs(It.IsAny<object>())).Callback<object>(o => { hub.Add(o as IHitProvider); hub.Add(o as IHitListener); });
            var database = new Mock<IDatabaseInterop>();
            database.Setup(d => d.ReadExists(It.IsAny<Guid>())).Returns(true);
            Guid firstTire = Guid.NewGuid(), secondTire = Guid.NewGuid();
            var firstImage = new CameraImage(DateTime.Now, "Sharp", "Tire", new byte[1], 1);
            var secondImage = new CameraImage(DateTime.Now, "Sharp", "Tire", new byte[1], 1);
            database.Setup(d => d.ReadTireImage(firstTire)).Returns(firstImage);
            database.Setup(d => d.ReadTireImage(secondTire)).Returns(secondImage);
            QualazoServices.Clear();
            QualazoServices.Register(engine.Object);
            try
            {
                using (var databaseAdapter = new DatabaseAdapter(database.Object, new ActiveDirectoryAdapter()))
                using (var form = new OvertimeHitFormManager())
                {
                    engine.Object.AddToEventHubs(databaseAdapter);
                    var earlier = new Vehicle(DateTime.Now.AddHours(-3), null, null, ReadSourceType.MobileCamera, "ABC123", null);
                    var later = new Vehicle(DateTime.Now, null, null, ReadSourceType.MobileCamera, "ABC123", null);
                    var hit = new Hit(DateTime.Now, later, new HitRecord("ABC123", "ABC123", "QC", "Overtime", null, HitType.Overtime), UserActionType.None, earlier);
                    hit.HitRecord.SelectedTireImage1 = firstTire;
                    hit.HitRecord.SelectedTireImage2 = secondTire;

                    form.Enforce(hit, true);

                    database.Verify(d => d.WriteCameraImage(firstImage, ImagePurposeType.TireOt, earlier), Times.Once);
                    database.Verify(d => d.WriteCameraImage(secondImage, ImagePurposeType.TireOt, later), Times.Once);
                }
            }
            finally
            {
                QualazoServices.Clear();
            }
        }
    }
}
