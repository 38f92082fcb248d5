using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Patroller.Core.Workflows.TireImaging;
using Moq;
using Xunit;

namespace PatrollerCore.Tests
{
    // Part 015, tire imaging: the ranges, the read odometry updates and the tire image saving.
    public class TireImagingTests
    {
        [Fact]
        public void ReversingOntoTheEndOfARangeKeepsTheRange()
        {
            var ranges = new OdometryRanges(new TireImagingLogger());
            ranges.AddRange(new OdometryRange(1, 5, "tire"));

            ranges.UpdateRangeStart(5);
            ranges.UpdateRangeStart(3);

            Assert.False(ranges.IsInRange(2));
            Assert.True(ranges.IsInRange(5));
        }

        [Fact]
        public void ReadOdometriesAreStillUpdatedAfterTheDatabaseFailedOnce()
        {
            var updated = new ManualResetEventSlim();
            var database = new Mock<IDatabaseAdapter>();
            database.SetupSequence(d => d.ReadVehicle(It.IsAny<DateTime>(), "ABC123"))
                .Throws(new InvalidOperationException("connection lost"))
                .Returns(new Vehicle(DateTime.Now, null, null, default(ReadSourceType), "ABC123", null));
            database.Setup(d => d.UpdateVehicleOdometry("ABC123", It.IsAny<DateTime>(), 12.5, null)).Returns(1).Callback(() => updated.Set());

            using (var persistence = new ReadPersistence(database.Object, new TireImagingLogger()))
            {
                persistence.UpdateOdometry(new UpdateReadOdometryParameters("ABC123", DateTime.Now, 12.5));
                Assert.True(updated.Wait(TimeSpan.FromSeconds(5)));
            }
        }

        [Fact]
        public void WaitingForTheTireImagesEndsOnceAFullDatabaseStoppedTheSaving()
        {
            var database = new Mock<IDatabaseAdapter>();
            database.Setup(d => d.InsertTireImages(It.IsAny<IEnumerable<CameraImage>>())).Returns(true);
            database.Setup(d => d.IsDatabaseFull).Returns(true);
            var logger = new TireImagingLogger();
            var ranges = new OdometryRanges(logger);
            ranges.AddRange(new OdometryRange(0, 10, "tire"));

            using (var persistence = new TireImagePersistence(new CameraSelector(database.Object, logger), ranges, logger, database.Object))
            {
                persistence.SaveTireImages(new[] { new CameraImage { ArcLengthDistance = 5 }, new CameraImage { ArcLengthDistance = 6 } });
                Assert.True(Task.Run(() => persistence.WaitForAllTireImagesToBeSaved()).Wait(TimeSpan.FromSeconds(10)));
            }
        }
    }
}
