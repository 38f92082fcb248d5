using System;
using System.Collections.Generic;
using System.IO;
using Lantedor.QualaZo.Common.Entities;
using Plate = Lantedor.QualaZo.Common.Facades.Plate;
using Xunit;

namespace Lantedor.QualaZo.Common.Tests
{
    public class EntitiesTests
    {
        [Fact]
        public void EqualPlatesAreFoundInASet()
        {
            var plates = new HashSet<Plate> { new Plate("ABC123") { State = "QC" } };

            Assert.Contains(new Plate("ABC123") { State = "qc" }, plates);
        }

        [Fact]
        public void WholeDayHoursAreAllDayAndAMidnightStopPrintsAs24()
        {
            Assert.True(default(Hours).AllDay);
            Assert.Equal("08:00-24:00", new Hours(TimeSpan.FromHours(8), TimeSpan.FromDays(1)).ToString());
        }

        [Fact]
        public void ClonedLocationSplitsItsNameLikeTheSource()
        {
            var location = new MlpiLocation { Name = "Lot A|Row 2", Delimiter = "|" };

            Assert.Equal(new List<string> { "Lot A", "Row 2" }, ((MlpiLocation)location.Clone()).GetChildren());
        }

        [Fact]
        public void LocationReadBackKeepsItsSnappedPoint()
        {
            var location = new Location(-73.5674, 45.5018) { SnappedX = -73.5671, SnappedY = 45.5015, CivicNumber = 12, StreetName = "Main St" };
            var stream = new MemoryStream();
            location.Serialize(new BinaryWriter(stream));
            stream.Position = 0;

            Assert.Equal(location, Location.Deserialize(new BinaryReader(stream)));
        }
    }
}
