using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Matching;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Matching.IO;
using Moq;
using Xunit;

namespace PatrollerCore.Tests
{
    // Part 015, the search of the reads and hits lists (SearchReads).
    public class SearchTests
    {
        [Fact]
        public void SearchKeepsOnlyTheSessionReadsOfThePlateStateAndCameraSide()
        {
            // PatrollerBusinessLogic does not load under Mono, so its SearchReads is taken as it
            // runs: the engine's ReadsManager (loaded from the database, then fed the live reads)
            // asked for the criteria's plate, state and camera side by its orientation's name.
            var plateListFolder = LocalFilePathBuilder.LocalDirectory;
            LocalFilePathBuilder.LocalDirectory = Path.Combine(Path.GetTempPath(), "search-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(LocalFilePathBuilder.LocalDirectory);
            var unitId = Guid.NewGuid();
            var found = Guid.NewGuid();
            var database = new Mock<IDatabaseInterop>();
            database.Setup(d => d.ReadVehiclePlates(It.IsAny<DateTime>(), It.IsAny<DateTime>(), unitId)).Returns(new List<VehicleInfoStruct>
            {
                new VehicleInfoStruct { PlateNumber = "ABC1234", State = "QC", VehiculeID = found.ToString(), CameraOrientation = "Front" },
                new VehicleInfoStruct { PlateNumber = "ABC1235", State = "ON", VehiculeID = Guid.NewGuid().ToString(), CameraOrientation = "Front" },
                new VehicleInfoStruct { PlateNumber = "XYZ9876", State = "QC", VehiculeID = Guid.NewGuid().ToString(), CameraOrientation = "Front" }
            });
            var provider = new Mock<IDatabaseProvider>();
            var context = new HitManagerContext
            {
                MatchingOptions = new MatchingOptions(),
                DatabaseProvider = provider.Object,
                MatcherHandlersBuilder = new MatcherHandlersBuilder(provider.Object),
                UnitId = unitId,
                ZoneManager = ZoneManager.This,
                IsStandalone = true
            };
            try
            {
                using (new HitManager(context))
                using (var readsManager = new ReadsManager(database.Object, new Mock<IUserProvider>().Object, unitId) { RecordSearchDuration = 12 })
                {
                    readsManager.Initialize();
                    readsManager.Reset();
                    var rearRead = new Vehicle(DateTime.Now, null, null, ReadSourceType.MobileCamera, "ABC1236", null) { State = "QC", CameraOrientation = CameraOrientationType.Rear };
                    readsManager.HandleVehicleChanged(null, new VehicleChangedEventArgs(rearRead));

                    Assert.Equal(new[] { found }, readsManager.MatchVehicleByPartialPlate("ABC", "QC", Enum.GetName(typeof(CameraOrientationType), CameraOrientationType.Front)).ToArray());
                    Assert.Equal(new[] { rearRead.VehicleId }, readsManager.MatchVehicleByPartialPlate("ABC", "QC", Enum.GetName(typeof(CameraOrientationType), CameraOrientationType.Rear)).ToArray());
                    Assert.Equal(2, readsManager.MatchVehicleByPartialPlate(null, "QC", Enum.GetName(typeof(CameraOrientationType), CameraOrientationType.Front)).Count);
                }
            }
            finally
            {
                Directory.Delete(LocalFilePathBuilder.LocalDirectory, true);
                LocalFilePathBuilder.LocalDirectory = plateListFolder;
            }
        }
    }
}
