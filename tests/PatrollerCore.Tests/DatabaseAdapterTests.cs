using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Interfaces.Identity;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core;
using Lantedor.QualaZo.Patroller.Core.Communication.Adapters;
using Lantedor.QualaZo.Patroller.Core.Net;
using Moq;
using Xunit;

namespace PatrollerCore.Tests
{
    // Part 015, the database adapter over the SQL Server interop (replaced).
    public class DatabaseAdapterTests
    {
        // The hit query of a search that finds a few hundred reads: the ids go to the database in
        // chunks of at most 8000 characters, and the hits of every chunk come back.
        [Fact]
        public void HitsOfSeveralHundredVehiclesAreSearchedForEveryVehicle()
        {
            var vehicles = Enumerable.Range(0, 500).Select(i => Guid.NewGuid()).ToList();
            var database = new Mock<IDatabaseInterop>();
            database.Setup(d => d.SearchHitsByDateAndCovertType(It.IsAny<string>(), null, null))
                .Returns<string, DateTime?, DateTime?>((condition, from, to) =>
                    vehicles.Where(v => condition.Contains(v.ToString())).ToList());

            using (var adapter = new DatabaseAdapter(database.Object, new ActiveDirectoryAdapter()))
            {
                // A user is logged on (the setter is the login's).
                typeof(DatabaseAdapter).GetProperty(nameof(DatabaseAdapter.User)).SetValue(adapter, new Mock<IUser>().Object);

                Assert.Equal(vehicles.OrderBy(v => v), adapter.GetHitsOfVehicles(vehicles).OrderBy(v => v));
            }
        }

        // The storage duration is in hours (144 by default): with a one-day long term overtime zone
        // the tire images are purged from 144 hours before today's midnight.
        [Fact]
        public void TireImagesOfALongTermOvertimeZoneArePurgedAfterTheStorageDurationInHours()
        {
            var engine = new Mock<IProviderProvider> { DefaultValue = DefaultValue.Mock };
            engine.Setup(p => p.ZoneProvider.GetPreferredLongTermOvertimeZone()).Returns(new Zone("LTO") { LongTermOvertimeInDays = 1 });
            var database = new Mock<IDatabaseInterop>();
            var cutoff = default(DateTime);
            database.Setup(d => d.DeleteOldTireImages(It.IsAny<DateTime>())).Callback<DateTime>(date => cutoff = date);
            var reads = SettingsManager.SettingRecordStorageDuration;
            var hits = SettingsManager.SettingHitRecordStorageDuration;
            QualazoServices.Clear();
            QualazoServices.Register(engine.Object);
            try
            {
                SettingsManager.SettingRecordStorageDuration = 144;
                using (var adapter = new DatabaseAdapter(database.Object, new ActiveDirectoryAdapter()))
                {
                    adapter.DeleteOldRecords();
                }

                Assert.Equal(DateTime.Today.AddHours(-144), cutoff);
            }
            finally
            {
                QualazoServices.Clear();
                SettingsManager.SettingRecordStorageDuration = reads;
                SettingsManager.SettingHitRecordStorageDuration = hits;
            }
        }
    }
}
