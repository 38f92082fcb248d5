using System;
using System.IO;
using Lantedor.Matcher.Strategies.Simple;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Matching;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Matching.IO;
using Moq;

namespace Matching.Tests
{
    /// <summary>
    /// A hit manager built the way the patroller builds it, over a mocked database and a
    /// temporary plate-list folder.
    /// </summary>
    internal sealed class MatchingFixture : IDisposable
    {
        public MatchingFixture(MatchingOptions options = null)
        {
            Folder = Path.Combine(Path.GetTempPath(), "matching-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            LocalFilePathBuilder.LocalDirectory = Folder;

            Database = new Mock<IDatabaseProvider>();
            Options = options ?? new MatchingOptions { UseHotlist = true, UsePermits = true, AllowConsecutiveHotlistHits = true };
            Context = new HitManagerContext
            {
                MatchingOptions = Options,
                DatabaseProvider = Database.Object,
                MatcherHandlersBuilder = new MatcherHandlersBuilder(Database.Object) { DuplicateHitDelay = TimeSpan.Zero },
                UnitId = Guid.NewGuid(),
                ZoneManager = ZoneManager.This,
                IsStandalone = true
            };
        }

        public string Folder { get; private set; }

        public Mock<IDatabaseProvider> Database { get; private set; }

        public MatchingOptions Options { get; private set; }

        public HitManagerContext Context { get; private set; }

        public static Vehicle Read(string plate, ReadSourceType source = ReadSourceType.MobileCamera, ReadType readType = ReadType.Standard)
        {
            return new Vehicle(DateTime.Now, null, null, source, plate, null) { ReadType = readType };
        }

        public static ManualHotlistEntry Wanted(string plate, string state = "QC")
        {
            var record = new HotlistRecord(plate, state, "Stolen", new[] { new HotlistRecordAttribute("hide_hotlistGuid", Guid.Empty.ToString()) });
            return new ManualHotlistEntry(DateTime.Now, record, null);
        }

        public void Dispose()
        {
            try
            {
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
