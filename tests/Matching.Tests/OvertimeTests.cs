using System;
using System.Collections.Generic;
using Lantedor.Geometry;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Matching;
using Lantedor.QualaZo.Matching.Entities;
using Moq;
using Xunit;
using LegacyHit = Lantedor.QualaZo.Common.Entities.Hit;

namespace Matching.Tests
{
    public class OvertimeTests
    {
        private static Vehicle ChalkedRead(Zone zone, string plate, DateTime timestamp, double metresEast)
        {
            var read = MatchingFixture.Read(plate, readType: ReadType.Overtime);
            read.TimeStamp = timestamp;
            read.ZoneGuid = zone.UniqueId;
            read.ZoneFullName = zone.Name;
            read.Location = new Point2D(-73.5 + metresEast * 0.00001, 45.5);
            return read;
        }

        /// <summary>The only zone: overtime after one hour.</summary>
        private static Zone OneHourOvertimeZone()
        {
            var zone = new Zone("Main street") { UniqueId = Guid.NewGuid(), IsZoneOvertime = true };
            zone.OrderedOvertimes.Add(new Overtime(TimeSpan.FromHours(1), TimeSpan.Zero));
            ZoneManager.This.ClearAll();
            ZoneManager.This.Zones.Add(zone);
            return zone;
        }

        [Fact]
        public void VehicleStillParkedAfterTheTimeLimitIsAnOvertimeHit()
        {
            var zone = OneHourOvertimeZone();

            var options = new MatchingOptions { UseOvertime = true, SamePositionRadius = 10, OvertimePersistence = TimeSpan.FromDays(1) };
            using (var fixture = new MatchingFixture(options))
            using (var hitManager = new HitManager(fixture.Context))
            {
                var start = DateTime.Now.AddHours(-3);
                var chalk = ChalkedRead(zone, "ABC1234", start, 0);
                fixture.Database.Setup(d => d.ReadVehicle(chalk.VehicleId, It.IsAny<bool>())).Returns(chalk);
                var hits = new List<LegacyHit>();
                hitManager.HitChanged += (source, e) => hits.Add(e.Hit);

                hitManager.CheckVehicleForHits(chalk);
                hitManager.CheckVehicleForHits(ChalkedRead(zone, "ABC1234", start.AddMinutes(30), 2));
                hitManager.CheckVehicleForHits(ChalkedRead(zone, "DEF5678", start.AddHours(2), 2));
                Assert.Empty(hits);

                var later = ChalkedRead(zone, "ABC1234", start.AddHours(2), 3);
                hitManager.CheckVehicleForHits(later);

                var hit = Assert.Single(hits);
                Assert.Equal(chalk.VehicleId, hit.Vehicle.VehicleId);
                Assert.Equal(later.VehicleId, hit.VehicleOvertime.VehicleId);
            }
        }

        [Fact]
        public void AnEditedReadReplacesItsCopyInTheOvertimeList()
        {
            var zone = OneHourOvertimeZone();

            var options = new MatchingOptions { UseOvertime = true, SamePositionRadius = 10, OvertimePersistence = TimeSpan.FromDays(1) };
            using (var fixture = new MatchingFixture(options))
            using (var hitManager = new HitManager(fixture.Context))
            {
                var start = DateTime.Now.AddHours(-3);
                var chalk = ChalkedRead(zone, "XYZ9876", start, 0);
                hitManager.CheckVehicleForHits(chalk);
                var edited = new Vehicle(chalk) { VehicleId = chalk.VehicleId, PlateNumber = "ABC1234" };
                fixture.Database.Setup(d => d.ReadVehicle(chalk.VehicleId, It.IsAny<bool>())).Returns(edited);
                hitManager.CheckVehicleForHits(edited);
                var hits = new List<LegacyHit>();
                hitManager.HitChanged += (source, e) => hits.Add(e.Hit);

                hitManager.CheckVehicleForHits(ChalkedRead(zone, "ABC1234", start.AddHours(2), 3));

                Assert.Equal(chalk.VehicleId, Assert.Single(hits).Vehicle.VehicleId);
            }
        }

        [Fact]
        public void WithAZeroPersistenceAnOldSharedReadIsKeptForMatching()
        {
            var zone = OneHourOvertimeZone();

            var options = new MatchingOptions { UseOvertime = true, SamePositionRadius = 10, OvertimePersistence = TimeSpan.Zero };
            using (var fixture = new MatchingFixture(options))
            using (var hitManager = new HitManager(fixture.Context))
            {
                var start = DateTime.Now.AddHours(-3);
                var chalk = ChalkedRead(zone, "ABC1234", start, 0);
                fixture.Database.Setup(d => d.ReadVehicle(chalk.VehicleId, It.IsAny<bool>())).Returns(chalk);
                var hits = new List<LegacyHit>();
                hitManager.HitChanged += (source, e) => hits.Add(e.Hit);

                hitManager.HandleVehicleFromDataSharing(chalk);
                hitManager.CheckVehicleForHits(ChalkedRead(zone, "ABC1234", start.AddHours(2), 3));

                Assert.Equal(chalk.VehicleId, Assert.Single(hits).Vehicle.VehicleId);
            }
        }
    }
}
