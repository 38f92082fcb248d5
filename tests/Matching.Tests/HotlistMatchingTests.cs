using System;
using System.Collections.Generic;
using System.Threading;
using Moq;
using System.IO;
using System.Xml.Linq;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Matching;
using Xunit;
using LegacyHit = Lantedor.QualaZo.Common.Entities.Hit;

namespace Matching.Tests
{
    public class HotlistMatchingTests
    {
        private static List<LegacyHit> Match(HitManager hitManager, Lantedor.QualaZo.Common.Entities.Vehicle read)
        {
            var hits = new List<LegacyHit>();
            hitManager.HitChanged += (source, e) => hits.Add(e.Hit);
            hitManager.CheckVehicleForHits(read);
            return hits;
        }

        [Fact]
        public void ReadWithAnOcrLookAlikeHitsTheWantedPlate()
        {
            using (var fixture = new MatchingFixture())
            using (var hitManager = new HitManager(fixture.Context))
            {
                Assert.True(hitManager.AddManualHotlistEntry(MatchingFixture.Wanted("ABC1234")));

                var hits = Match(hitManager, MatchingFixture.Read("A8C1234"));

                var hit = Assert.Single(hits);
                Assert.Equal("ABC1234", hit.HitRecord.MatchPlateNumber);
            }
        }

        [Fact]
        public void FixedCameraReadsAllowNoMisreadAndMustBeInTheSameState()
        {
            using (var fixture = new MatchingFixture())
            using (var hitManager = new HitManager(fixture.Context))
            {
                hitManager.AddManualHotlistEntry(MatchingFixture.Wanted("ABC1234", "QC"));

                var misread = MatchingFixture.Read("ABC1235", ReadSourceType.FixedHardware);
                var otherState = MatchingFixture.Read("ABC1234", ReadSourceType.FixedHardware);
                otherState.State = "ON";
                var sameState = MatchingFixture.Read("ABC1234", ReadSourceType.FixedHardware);
                sameState.State = "QC";

                Assert.Single(Match(hitManager, MatchingFixture.Read("ABC1235")));
                Assert.Empty(Match(hitManager, misread));
                Assert.Empty(Match(hitManager, otherState));
                Assert.Single(Match(hitManager, sameState));
            }
        }

        [Fact]
        public void DeletedManualEntryNoLongerHits()
        {
            using (var fixture = new MatchingFixture())
            using (var hitManager = new HitManager(fixture.Context))
            {
                var entry = MatchingFixture.Wanted("XYZ987");
                hitManager.AddManualHotlistEntry(entry);
                hitManager.DeleteManualHotlistEntry(entry);

                Assert.Empty(Match(hitManager, MatchingFixture.Read("XYZ987")));
            }
        }

        // With no settings from Security Center, the hit manager writes the default matcher
        // settings in the plate-list folder, then takes them from there on the next start: a
        // hotlist allowing no misread character there no longer hits a read one character off.
        [Fact]
        public void LocalMatcherSettingsDecideHowManyMisreadCharactersAHitAllows()
        {
            using (var fixture = new MatchingFixture())
            {
                using (var hitManager = new HitManager(fixture.Context))
                {
                    hitManager.AddManualHotlistEntry(MatchingFixture.Wanted("ABC1234"));
                    Assert.Single(Match(hitManager, MatchingFixture.Read("ABC1235")));
                }

                var file = Path.Combine(fixture.Folder, "MatchersSettings.xml");
                var settings = XDocument.Load(file);
                foreach (var perLength in settings.Root.Element("HotlistMatcher").Descendants("PerLength"))
                {
                    perLength.SetAttributeValue("NumberOfDifferencesAllowed", 0);
                }
                settings.Save(file);

                using (var hitManager = new HitManager(fixture.Context))
                {
                    hitManager.AddManualHotlistEntry(MatchingFixture.Wanted("ABC1234"));
                    Assert.Empty(Match(hitManager, MatchingFixture.Read("ABC1235")));
                    Assert.Single(Match(hitManager, MatchingFixture.Read("ABC1234")));
                }
            }
        }

        [Fact]
        public void RematchFindsPastReadsOfANewlyWantedPlate()
        {
            var options = new MatchingOptions { UseHotlist = true, AllowConsecutiveHotlistHits = true, PastReadMatchingEnabled = true, PastReadMatchingMaxLookBack = TimeSpan.FromDays(1) };
            using (var fixture = new MatchingFixture(options))
            using (var hitManager = new HitManager(fixture.Context))
            {
                var pastRead = MatchingFixture.Read("ABC1234");
                var otherRead = MatchingFixture.Read("XYZ9876");
                fixture.Database.Setup(d => d.SearchVehicles(fixture.Context.UnitId, false, It.IsAny<DateTime?>(), It.IsAny<DateTime?>(), null, null))
                    .Returns(new List<Guid> { pastRead.VehicleId, otherRead.VehicleId });
                fixture.Database.Setup(d => d.ReadVehicle(pastRead.VehicleId)).Returns(pastRead);
                fixture.Database.Setup(d => d.ReadVehicle(otherRead.VehicleId)).Returns(otherRead);
                hitManager.AddManualHotlistEntry(MatchingFixture.Wanted("ABC1234"));
                var hits = new List<LegacyHit>();
                hitManager.HitChanged += (source, e) => hits.Add(e.Hit);

                hitManager.RematchAsync(new List<Guid> { hitManager.NewWantedPlateListGuid }, new List<LegacyHit>(), null, CancellationToken.None).Wait();

                var hit = Assert.Single(hits);
                Assert.Equal(pastRead.VehicleId, hit.Vehicle.VehicleId);
            }
        }

        [Fact]
        public void SameWantedPlateReadAgainWithinTheDuplicateDelayIsNotHitTwice()
        {
            using (var fixture = new MatchingFixture())
            {
                fixture.Context.MatcherHandlersBuilder.DuplicateHitDelay = TimeSpan.FromMinutes(5);
                using (var hitManager = new HitManager(fixture.Context))
                {
                    hitManager.AddManualHotlistEntry(MatchingFixture.Wanted("ABC1234"));
                    hitManager.AddManualHotlistEntry(MatchingFixture.Wanted("XYZ9876"));

                    Assert.Single(Match(hitManager, MatchingFixture.Read("ABC1234")));
                    Assert.Single(Match(hitManager, MatchingFixture.Read("XYZ9876")));
                    Assert.Empty(Match(hitManager, MatchingFixture.Read("ABC1234")));
                }
            }
        }

        // Without consecutive hits allowed, the same wanted plate read again is dropped, unless its
        // last hit was rejected on arrival (as the hotlist form does past its strike count).
        [Fact]
        public void RejectedHotlistHitLetsTheSamePlateHitAgainWhenConsecutiveHitsAreNotAllowed()
        {
            var options = new MatchingOptions { UseHotlist = true, AllowConsecutiveHotlistHits = false };
            using (var fixture = new MatchingFixture(options))
            using (var hitManager = new HitManager(fixture.Context))
            {
                hitManager.AddManualHotlistEntry(MatchingFixture.Wanted("ABC1234"));
                var reject = true;
                hitManager.HitChanged += (source, e) => e.Hit.UserAction = reject ? UserActionType.Reject : UserActionType.None;

                Assert.Single(Match(hitManager, MatchingFixture.Read("ABC1234")));
                reject = false;
                Assert.Single(Match(hitManager, MatchingFixture.Read("ABC1234")));
                Assert.Empty(Match(hitManager, MatchingFixture.Read("ABC1234")));
            }
        }
    }
}
