using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Matching;
using Moq;
using Xunit;

namespace Matching.Tests
{
    public class ReadsSearchTests
    {
        [Fact]
        public void PartialPlateSearchFindsStoredAndLiveReadsOfTheStateAndSideButNotRemovedOnes()
        {
            using (var fixture = new MatchingFixture())
            {
                var patrollerId = Guid.NewGuid();
                var storedId = Guid.NewGuid();
                var otherId = Guid.NewGuid();
                var database = new Mock<IDatabaseInterop>();
                database.Setup(d => d.ReadVehiclePlates(It.IsAny<DateTime>(), It.IsAny<DateTime>(), patrollerId)).Returns(new List<VehicleInfoStruct>
                {
                    new VehicleInfoStruct { PlateNumber = "ABC1234", State = "QC", VehiculeID = storedId.ToString(), CameraOrientation = "Front" },
                    new VehicleInfoStruct { PlateNumber = "XYZ9876", State = "QC", VehiculeID = otherId.ToString(), CameraOrientation = "Front" },
                    new VehicleInfoStruct { PlateNumber = "ABD1234", State = "ON", VehiculeID = Guid.NewGuid().ToString(), CameraOrientation = "Front" }
                });

                // As in the patroller, the hit manager (which sets up the matchers) exists before the reads are loaded.
                using (var readsManager = new ReadsManager(database.Object, new Mock<IUserProvider>().Object, patrollerId) { RecordSearchDuration = 12 })
                using (new HitManager(fixture.Context))
                {
                    readsManager.Initialize();
                    readsManager.Reset();
                    var liveRead = MatchingFixture.Read("ZBC5555");
                    readsManager.HandleVehicleChanged(null, new VehicleChangedEventArgs(liveRead));

                    Assert.Equal(new[] { storedId }, readsManager.MatchVehicleByPartialPlate("C123", null, null).ToArray());

                    // The lists' search (015 SearchReads) also gives the state and the camera side
                    // by its orientation's name; with no plate, the state alone chooses.
                    Assert.Equal(new[] { storedId }, readsManager.MatchVehicleByPartialPlate("1234", "QC", "Front").ToArray());
                    Assert.Empty(readsManager.MatchVehicleByPartialPlate("1234", "QC", "Rear"));
                    Assert.Equal(new[] { storedId, otherId }.OrderBy(id => id), readsManager.MatchVehicleByPartialPlate(null, "QC", "Front").OrderBy(id => id));

                    readsManager.RemoveRead(storedId);
                    Assert.Equal(new[] { liveRead.VehicleId }, readsManager.MatchVehicleByPartialPlate("BC", null, null).ToArray());
                }
            }
        }
    }
}
