using System;
using System.Collections.Generic;
using System.IO;
using Lantedor.QualaZo.Common.Identity;
using Lantedor.QualaZo.Common.Interfaces.Identity;
using Lantedor.QualaZo.Common.Security.Permissions;
using Newtonsoft.Json;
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
        public void AttributeWithNullValueIsFoundInASet()
        {
            var attributes = new HashSet<RecordAttribute> { new RecordAttribute("Badge", null), new RecordAttribute() };

            Assert.Contains(new RecordAttribute("Badge", null), attributes);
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

        [Fact]
        public void UserJsonReadBackKeepsItsIdentity()
        {
            var user = new SecurityCenterUser(Guid.NewGuid(), "Jane Doe", "JDOE", "secret", AccessLevelType.Admin, new[] { new RecordAttribute("Badge", "42") });
            var cloudUser = new CloudUser("jdoe", "tenant-1", "principal-1", "Jane Doe");
            var settings = new JsonSerializerSettings { Converters = { new UserConverter() } };

            var read = JsonConvert.DeserializeObject<IUser>(JsonConvert.SerializeObject(user), settings);
            var readCloud = (CloudUser)JsonConvert.DeserializeObject<IUser>(JsonConvert.SerializeObject(cloudUser), settings);

            Assert.Equal(user.ToString(), read.ToString());
            Assert.Equal(user.UserId, read.UserId);
            Assert.Equal("secret", read.Password);
            Assert.Equal("42", read.Attributes["Badge"]);
            Assert.Equal(cloudUser.UserId, readCloud.UserId);
            Assert.Equal(cloudUser.ToString(), readCloud.ToString());
            Assert.Equal("tenant-1", readCloud.TenantId);
            Assert.Equal("principal-1", readCloud.PrincipalId);
        }
    }
}
