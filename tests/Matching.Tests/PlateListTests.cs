using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Text;
using System.Threading;
using Lantedor.LicensePlateManagement.Common.Xml;
using Lantedor.QualaZo.Matching.Enumerations;
using Lantedor.QualaZo.SecurityCenterProxy;
using Lantedor.Matcher.Strategies.Simple;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Matching;
using Lantedor.QualaZo.Matching.Entities;
using Moq;
using Xunit;
using Attribute = Lantedor.Matcher.Strategies.Simple.Attribute;
using LegacyHit = Lantedor.QualaZo.Common.Entities.Hit;
using HotlistXml = Lantedor.QualaZo.Common.Services.Xml.Hotlist;
using PermitListXml = Lantedor.QualaZo.Common.Services.Xml.PermitList;

namespace Matching.Tests
{
    public class PlateListTests
    {
        /// <summary>Writes a permit list (data and schema) where the patroller keeps its local lists.</summary>
        private static Guid WritePermitList(MatchingFixture fixture, string name, params string[] lines)
        {
            var parser = new TextParser();
            parser.CreateDefaultPermitAttributes();
            return WritePermitList(fixture, name, parser, lines);
        }

        private static Guid WritePermitList(MatchingFixture fixture, string name, TextParser parser, params string[] lines)
        {
            var id = Guid.NewGuid();
            var folder = Path.Combine(fixture.Folder, "Permits");
            Directory.CreateDirectory(folder);
            File.WriteAllLines(Path.Combine(folder, id.ToString("N") + "_h1.txt"), lines);
            File.WriteAllText(Path.Combine(folder, id.ToString("N") + "_h1.xml"), new PermitListXml { Name = name, TextParser = parser }.Serialize());
            return id;
        }

        [Fact]
        public void LocalPermitListIsLoadedAndOnlyAReadWithoutPermitIsAHit()
        {
            using (var fixture = new MatchingFixture())
            {
                var id = WritePermitList(fixture, "Campus", "ABC1234,QC,P-77", "DEF5678,QC,P-78");
                using (var hitManager = new HitManager(fixture.Context))
                {
                    hitManager.Initialize(false, null, null);

                    var plateList = hitManager.PlateLists.Single(pl => pl.Identity.Id == id);
                    Assert.True(plateList.HasMatcher);
                    Assert.Equal(2, plateList.Count);

                    var hits = new List<LegacyHit>();
                    hitManager.HitChanged += (source, e) => hits.Add(e.Hit);
                    foreach (var plate in new[] { "ABC1234", "ZZZ9999" })
                    {
                        var read = MatchingFixture.Read(plate, readType: ReadType.Permit);
                        read.PermitName = "Campus";
                        hitManager.CheckVehicleForHits(read);
                    }

                    var hit = Assert.Single(hits);
                    Assert.Equal("ZZZ9999", hit.Vehicle.PlateNumber);
                }
            }
        }

        [Fact]
        public void ZoneLoadedFromItsXmlRestrictsToItsPermitsAndOthersAreAPermitRestrictionHit()
        {
            using (var fixture = new MatchingFixture(new MatchingOptions { UsePermitRestrictions = true }))
            {
                WritePermitList(fixture, "Campus", "ABC1234,QC,P-77");
                WritePermitList(fixture, "Staff", "DEF5678,QC,S-01");
                var zoneId = Guid.NewGuid();
                ZoneManager.This.LoadXml("<zonesConfiguration><zones><zone name=\"Lot A\" guid=\"" + zoneId
                    + "\" isOvertime=\"false\"><permit names=\"Campus\" hours=\"00:00-00:00\" /></zone></zones></zonesConfiguration>");
                var zone = ZoneManager.This.GetZone(zoneId);
                Assert.Equal(new[] { "Campus" }, zone.PermitRestrictions.Single().Names);

                using (var hitManager = new HitManager(fixture.Context))
                {
                    hitManager.Initialize(false, null, null);
                    var hits = new List<LegacyHit>();
                    hitManager.HitChanged += (source, e) => hits.Add(e.Hit);
                    foreach (var plate in new[] { "ABC1234", "DEF5678" })
                    {
                        var read = MatchingFixture.Read(plate, readType: ReadType.Permit);
                        read.ZoneGuid = zone.UniqueId;
                        read.ZoneFullName = zone.Name;
                        hitManager.CheckVehicleForHits(read);
                    }

                    var hit = Assert.Single(hits);
                    Assert.Equal("DEF5678", hit.Vehicle.PlateNumber);
                }
            }
        }

        [Fact]
        public void SecondVehicleUsingTheSamePermitIsASharedPermitHit()
        {
            using (var fixture = new MatchingFixture(new MatchingOptions { UsePermits = true, UseSharedPermits = true }))
            {
                var parser = new TextParser();
                parser.Attributes.Add(new Attribute { Key = "PlateNumber", IsMandatory = true });
                parser.Attributes.Add(new Attribute { Key = "PlateState" });
                parser.Attributes.Add(new Attribute { Key = "PermitID" });
                WritePermitList(fixture, "Residents", parser, "ABC1234,QC,R-10", "DEF5678,QC,R-10");
                var firstCar = MatchingFixture.Read("DEF5678");
                fixture.Database.Setup(d => d.GetPermitSharingVehicleList("ABC1234", "R-10", It.IsAny<DateTime>())).Returns(new List<Guid> { firstCar.VehicleId });
                fixture.Database.Setup(d => d.ReadVehicle(firstCar.VehicleId)).Returns(firstCar);
                fixture.Database.Setup(d => d.ReadVehicle(firstCar.VehicleId, It.IsAny<bool>())).Returns(firstCar);

                using (var hitManager = new HitManager(fixture.Context))
                {
                    hitManager.Initialize(false, null, null);
                    var hits = new List<LegacyHit>();
                    hitManager.HitChanged += (source, e) => hits.Add(e.Hit);
                    var read = MatchingFixture.Read("ABC1234", readType: ReadType.Permit);
                    read.State = "QC";
                    read.PermitName = "Residents";
                    hitManager.CheckVehicleForHits(read);

                    var hit = Assert.Single(hits);
                    Assert.Equal(firstCar.VehicleId.ToString(), hit.HitRecord["VehicleRead"]);
                }
            }
        }

        // The builder's shared permit violation span (two hours by default) is the window in which
        // another read of the same permit makes a hit.
        [Fact]
        public void VehicleReadAnHourAgoOnTheSamePermitIsASharedPermitHit()
        {
            using (var fixture = new MatchingFixture(new MatchingOptions { UsePermits = true, UseSharedPermits = true }))
            {
                var parser = new TextParser();
                parser.Attributes.Add(new Attribute { Key = "PlateNumber", IsMandatory = true });
                parser.Attributes.Add(new Attribute { Key = "PlateState" });
                parser.Attributes.Add(new Attribute { Key = "PermitID" });
                WritePermitList(fixture, "Residents", parser, "ABC1234,QC,R-10", "DEF5678,QC,R-10");
                var firstCar = new Vehicle(DateTime.Now.AddHours(-1), null, null, ReadSourceType.MobileCamera, "DEF5678", null);
                fixture.Database.Setup(d => d.GetPermitSharingVehicleList("ABC1234", "R-10", It.Is<DateTime>(from => from <= firstCar.TimeStamp))).Returns(new List<Guid> { firstCar.VehicleId });
                fixture.Database.Setup(d => d.ReadVehicle(firstCar.VehicleId)).Returns(firstCar);
                fixture.Database.Setup(d => d.ReadVehicle(firstCar.VehicleId, It.IsAny<bool>())).Returns(firstCar);

                using (var hitManager = new HitManager(fixture.Context))
                {
                    hitManager.Initialize(false, null, null);
                    var hits = new List<LegacyHit>();
                    hitManager.HitChanged += (source, e) => hits.Add(e.Hit);
                    var read = MatchingFixture.Read("ABC1234", readType: ReadType.Permit);
                    read.State = "QC";
                    read.PermitName = "Residents";
                    hitManager.CheckVehicleForHits(read);

                    Assert.Equal(firstCar.VehicleId.ToString(), Assert.Single(hits).HitRecord["VehicleRead"]);
                }
            }
        }

        /// <summary>Gateway hotlists come as records of a 16-bit length and the record's bytes.</summary>
        private static byte[] Records(params string[] records)
        {
            var data = new MemoryStream();
            foreach (var record in records)
            {
                var bytes = Encoding.UTF8.GetBytes(record);
                data.WriteByte((byte)bytes.Length);
                data.WriteByte((byte)(bytes.Length >> 8));
                data.Write(bytes, 0, bytes.Length);
            }

            return data.ToArray();
        }

        // The gateway serves the hotlist (schema and records in one packet each) as its latest version.
        private static Guid ServeHotlist(MatchingFixture fixture, HotlistXml hotlist, params string[] records)
        {
            var id = Guid.NewGuid();
            var parser = new TextParser();
            parser.CreateDefaultHotlistAttributes();
            hotlist.EntityGuid = id;
            hotlist.TextParser = parser;
            var schema = hotlist.Serialize();
            var version = new PlateListVersion(PlateListType.HotList, id)
            {
                FileInfo = new LprFileInfoXml { Hash = "h2", TotalNumberOfPacket = 1, SourceLastModified = DateTime.UtcNow.ToString(CultureInfo.InvariantCulture), RuleGuid = id }
            };
            var gateway = new Mock<IPlateListDataProvider>();
            gateway.Setup(g => g.IsConnected).Returns(true);
            gateway.Setup(g => g.GetSpecificPacket(true, id, 1, true)).Returns(Encoding.UTF8.GetBytes(schema));
            gateway.Setup(g => g.GetSpecificPacket(true, id, 1, false)).Returns(Records(records));
            var provider = new Mock<IPlateListProvider>();
            provider.Setup(p => p.GetLatestPlateListVersions(It.IsAny<bool>(), It.IsAny<MatchingOptions>())).Returns(new List<PlateListVersion> { version });
            fixture.Context.IsStandalone = false;
            fixture.Context.PlateListDataProvider = gateway.Object;
            fixture.Context.PlateListProvider = provider.Object;
            return id;
        }

        [Fact]
        public void HotlistDownloadedFromTheGatewayIsParsedAndHits()
        {
            using (var fixture = new MatchingFixture())
            {
                var id = ServeHotlist(fixture, new HotlistXml { Name = "Stolen cars" }, "ABC1234,QC,Stolen", "XYZ9876,ON,Stolen");

                using (var hitManager = new HitManager(fixture.Context))
                using (var updated = new ManualResetEventSlim())
                {
                    hitManager.PlateListsUpdateCompleted += (sender, e) => updated.Set();
                    hitManager.Initialize(true, null, null);
                    Assert.True(updated.Wait(TimeSpan.FromSeconds(20)));
                    updated.Reset();
                    Assert.True(updated.Wait(TimeSpan.FromSeconds(20)));

                    var plateList = hitManager.PlateLists.Single(pl => pl.Identity.Id == id);
                    Assert.Equal(2, plateList.Count);
                    var hits = new List<LegacyHit>();
                    hitManager.HitChanged += (source, e) => hits.Add(e.Hit);
                    hitManager.CheckVehicleForHits(MatchingFixture.Read("XYZ9876"));
                    Assert.Equal("Stolen cars", Assert.Single(hits).HitRecord["hotlistname"]);
                }
            }
        }

        [Fact]
        public void WithTheSimpleMatcherAHitStillCarriesTheFieldsOfItsListLine()
        {
            using (var fixture = new MatchingFixture())
            {
                var id = Guid.NewGuid();
                var folder = Path.Combine(fixture.Folder, "Hotlists");
                Directory.CreateDirectory(folder);
                var parser = new TextParser();
                parser.CreateDefaultHotlistAttributes();
                parser.Attributes.Add(new Attribute { Key = "Make" });
                File.WriteAllLines(Path.Combine(folder, id.ToString("N") + "_h1.txt"), new[] { "ABC1234,QC,Stolen,Civic", "XYZ9876,ON,Wanted,Corolla" });
                File.WriteAllText(Path.Combine(folder, id.ToString("N") + "_h1.xml"), new HotlistXml { Name = "Big list", EntityGuid = id, TextParser = parser }.Serialize());
                fixture.Context.UseSimpleMatcher = true;

                using (var hitManager = new HitManager(fixture.Context))
                {
                    hitManager.Initialize(false, null, null);
                    Assert.True(hitManager.PlateLists.Single(pl => pl.Identity.Id == id).IsSimpleMatcherUsed);
                    var hits = new List<LegacyHit>();
                    hitManager.HitChanged += (source, e) => hits.Add(e.Hit);
                    hitManager.CheckVehicleForHits(MatchingFixture.Read("XYZ9876"));

                    var hit = Assert.Single(hits);
                    Assert.Equal("Corolla", hit.HitRecord["Make"]);
                    Assert.Equal("Wanted", hit.HitRecord.Category);
                }
            }
        }

        [Fact]
        public void TheRestrictedZoneOfAGroupOfPermitsIsTheZoneRestrictingOneOfItsPermits()
        {
            ZoneManager.This.ClearAll();
            ZoneManager.This.GroupsOfPermits.Add(new GroupOfPermits("Residents", new[] { "North", "South" }));
            var visitors = new Zone("Visitors") { UniqueId = Guid.NewGuid() };
            visitors.PermitRestrictions.Add(new PermitRestriction(new[] { "Visitor" }));
            var lotB = new Zone("Lot B") { UniqueId = Guid.NewGuid() };
            lotB.PermitRestrictions.Add(new PermitRestriction(new[] { "South" }));
            ZoneManager.This.Zones.Add(visitors);
            ZoneManager.This.Zones.Add(lotB);

            Assert.Same(lotB, ZoneManager.This.GetPermitRestriction("Residents"));
        }

        [Fact]
        public void OnlyTheMlpisOfTheMlpisSectionAreLoaded()
        {
            var mlpi = "<mlpi name=\"{0}\" guid=\"" + "{1}" + "\" />";
            ZoneManager.This.LoadXml("<zonesConfiguration><mlpis>" + string.Format(mlpi, "Gate", Guid.NewGuid())
                + "</mlpis><other>" + string.Format(mlpi, "Stray", Guid.NewGuid()) + "</other></zonesConfiguration>");

            Assert.Equal("Gate", Assert.Single(ZoneManager.This.Mlpis).Name);
        }

        [Fact]
        public void ACovertHotlistIsReportedCovertWhileAndAfterItDownloads()
        {
            using (var fixture = new MatchingFixture())
            {
                var id = ServeHotlist(fixture, new HotlistXml { Name = "Covert list", IsCovert = true }, "ABC1234,QC,Stolen");

                using (var hitManager = new HitManager(fixture.Context))
                using (var updated = new ManualResetEventSlim())
                {
                    var reported = new List<bool>();
                    hitManager.DownloadInfoChanged += (sender, e) =>
                    {
                        lock (reported)
                        {
                            if (e.DownloadInfo.PlateListId == id)
                            {
                                reported.Add(e.DownloadInfo.IsCovert);
                            }
                        }
                    };
                    hitManager.PlateListsUpdateCompleted += (sender, e) => updated.Set();
                    hitManager.Initialize(true, null, null);
                    Assert.True(updated.Wait(TimeSpan.FromSeconds(20)));
                    updated.Reset();
                    Assert.True(updated.Wait(TimeSpan.FromSeconds(20)));

                    lock (reported)
                    {
                        Assert.NotEmpty(reported);
                        Assert.DoesNotContain(false, reported);
                    }
                    Assert.DoesNotContain(hitManager.DownloadInfo(false), info => info.PlateListId == id);
                    Assert.Contains(hitManager.DownloadInfo(true), info => info.PlateListId == id);
                }
            }
        }
    }
}
