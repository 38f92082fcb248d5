using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Lantedor.Matcher.Strategies.Simple;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Configuration;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Interfaces.Identity;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Matching;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Matching.IO;
using Lantedor.QualaZo.Patroller.Core;
using Lantedor.QualaZo.Patroller.Core.Communication.Adapters;
using Lantedor.QualaZo.Patroller.Core.ReadFusing;
using Moq;
using Xunit;
using Hit = Lantedor.QualaZo.Common.Entities.Hit;

namespace PatrollerCore.Tests
{
    // Part 015 with 013: a plate the officer captures by hand only hits a listed plate of its state.
    public class ManualCaptureTests
    {
        [Fact]
        public void ManualCaptureInAnotherStateThanTheListedPlateRaisesNoHit()
        {
            // Joined as PatrollerBusinessLogic joins them (AddToEventHubs: its vehicle hub), which
            // does not load under Mono; the camera units and SQL Server are replaced.
            var connections = SettingsManager.SettingConnections;
            var sntpPort = SettingsManager.SettingSynchSharpTimeOnPatrollerTimePort;
            var plateListFolder = LocalFilePathBuilder.LocalDirectory;
            SettingsManager.SettingConnections = new[] { new ConnectionSettings("127.0.0.1") };
            SettingsManager.SettingSynchSharpTimeOnPatrollerTimePort = 0;
            LocalFilePathBuilder.LocalDirectory = Path.Combine(Path.GetTempPath(), "ManualCapture" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(LocalFilePathBuilder.LocalDirectory);
            var engine = new Mock<IProviderProvider>();
            engine.Setup(p => p.UserProvider.User).Returns(Mock.Of<IUser>());
            var database = new Mock<IDatabaseProvider>();
            var context = new HitManagerContext
            {
                MatchingOptions = new MatchingOptions { UseHotlist = true },
                DatabaseProvider = database.Object,
                MatcherHandlersBuilder = new MatcherHandlersBuilder(database.Object),
                UnitId = Guid.NewGuid(),
                ZoneManager = ZoneManager.This,
                IsStandalone = true
            };
            var imm = new ImmAdapter(engine.Object, null, Mock.Of<IPlateEventAccumulator>(), ReadFuserManagerFactory.Create<VehicleToReadFuserAdapter>(MessageManager.This), MessageManager.This, null);
            try
            {
                using (var hitManager = new HitManager(context))
                using (var processed = new CountdownEvent(2))
                {
                    var vehicles = new EventHub<IVehicleProvider, IVehicleListener>();
                    vehicles.Add(imm);
                    vehicles.Add(hitManager);
                    imm.Initialize(null);
                    var hotlistGuid = new[] { new HotlistRecordAttribute("hide_hotlistGuid", Guid.Empty.ToString()) };
                    hitManager.AddManualHotlistEntry(new ManualHotlistEntry(DateTime.Now, new HotlistRecord("QRS5678", "QC", "Stolen", hotlistGuid), null));
                    var hits = new List<Hit>();
                    hitManager.HitChanged += (source, e) => hits.Add(e.Hit);
                    hitManager.ReadProcessed += (sender, e) => processed.Signal();

                    imm.GetVehicleFromManualCapture("QRS5678", "NY", CameraOrientationType.None);
                    imm.GetVehicleFromManualCapture("QRS5678", "QC", CameraOrientationType.None);

                    Assert.True(processed.Wait(TimeSpan.FromSeconds(10)));
                    Assert.Equal("QC", Assert.Single(hits).Vehicle.State);
                }
            }
            finally
            {
                imm.Dispose();
                DiagnosticManager.This.Remove(imm);
                Directory.Delete(LocalFilePathBuilder.LocalDirectory, true);
                LocalFilePathBuilder.LocalDirectory = plateListFolder;
                SettingsManager.SettingSynchSharpTimeOnPatrollerTimePort = sntpPort;
                SettingsManager.SettingConnections = connections;
            }
        }
    }
}
