using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Data.SqlClient;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Threading;
using System.Xml.Linq;
using Lantedor.Geometry;
using Lantedor.LicensePlateManagement.Common.Enumerations;
using Lantedor.Matcher.Strategies.Simple;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Configuration;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Interfaces.Identity;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.Common.Services;
using Lantedor.QualaZo.Common.Services.Generated.LpmServicesHelpers;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Matching;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Matching.IO;
using Lantedor.QualaZo.Patroller.Core;
using Lantedor.QualaZo.Patroller.Core.Addins;
using Lantedor.QualaZo.Patroller.Core.Communication.Adapters;
using Lantedor.QualaZo.Patroller.Core.Communication.Adapters.Offload;
using Lantedor.QualaZo.Patroller.Core.Communication.Adapters.State;
using Lantedor.QualaZo.Patroller.Core.Configuration;
using Lantedor.QualaZo.Patroller.Core.Devices;
using Lantedor.QualaZo.Patroller.Core.Diagnostics;
using Lantedor.QualaZo.Patroller.Core.Net;
using Lantedor.QualaZo.Patroller.Core.ReadFusing;
using Lantedor.QualaZo.Patroller.Core.Sdk;
using Lantedor.QualaZo.Patroller.Core.UI;
using Lantedor.QualaZo.Patroller.Core.Utilities;
using Lantedor.QualaZo.SecurityCenterProxy;
using Lantedor.Serialization;
using Moq;
using QualaZo.Common.Objects.PlateReader.Service.Interface;
using QualaZo.Common.Settings;
using QualaZo.Mobile.ServerContext.PlateCopy;
using Xunit;
using CameraOrientationType = Lantedor.QualaZo.Common.Enumerations.CameraOrientationType;
using Hit = Lantedor.QualaZo.Common.Entities.Hit;
using HitType = Lantedor.QualaZo.Common.Entities.HitType;
using Zone = Lantedor.QualaZo.Common.Entities.Zone;

namespace PatrollerCore.Tests
{
    // The adapters' jobs set static settings (offload, navigation equipment, context file), so they run apart from the other tests.
    [CollectionDefinition(nameof(AdaptersTests), DisableParallelization = true)]
    public class AdaptersTestsCollection
    {
    }

    // Part 015, adapters: offload writers, zone selection, server contexts, settings and diagnostics zips,
    // the vehicle hub's reads stored and matched, the hit hub's answers relayed live and tire images kept,
    // answered hits freed from the overtime batch and the SDK host's pending hits.
    [Collection(nameof(AdaptersTests))]
    public class AdaptersTests
    {
        private static string TempFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "Adapters" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void OffloadIsWrittenAsXmlBesideItsStylesheet()
        {
            var folder = TempFolder();
            OffloadAdapter.OffloadFolder = folder;
            try
            {
                var read = new PatrollerReadData { ReadId = Guid.NewGuid(), PlateNumber = "ABC1234", TimestampUtc = DateTime.UtcNow, LprImage = new byte[] { 1, 2, 3 } };
                using (var context = new FileWriterContext(FileWriterType.Xml, new PatrollerInfo { PatrollerName = "Unit 7" }))
                {
                    context.Open(OffloadDataType.PatrollerPosition);
                    context.Append(new PositionData { PositionId = Guid.NewGuid(), TimestampUtc = DateTime.UtcNow, X = -73.5, Y = 45.5 });
                    context.Open(OffloadDataType.Read);
                    context.Append(read);
                }

                var offload = Directory.GetFiles(folder, "Offload.xml", SearchOption.AllDirectories).Single();
                var offloadFolder = Path.GetDirectoryName(offload);
                Assert.True(File.Exists(Path.Combine(offloadFolder, "style.css")));
                Assert.True(File.Exists(Path.Combine(offloadFolder, "blank.png")));

                Assert.True(File.Exists(Path.Combine(offloadFolder, "Offload.xslt")));

                var root = XDocument.Load(offload).Root;
                Assert.Equal("Unit 7", (string)root.Attribute("PatrollerName"));
                Assert.Single(root.Element(root.Name.Namespace + "Positions").Elements());

                // The read names its image, written in Images/, for the stylesheet; it has no context image.
                var image = read.ReadId + "_Lpr.jpg";
                Assert.Equal(image, (string)root.Descendants().Single(e => e.Name.LocalName == "LprImage"));
                Assert.True(File.Exists(Path.Combine(offloadFolder, "Images", image)));
                Assert.DoesNotContain(root.Descendants(), e => e.Name.LocalName == "ContextImage");
            }
            finally
            {
                OffloadAdapter.OffloadFolder = null;
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void OffloadIsWrittenAsBinaryEncryptedForTheServerKey()
        {
            var folder = TempFolder();
            OffloadAdapter.OffloadFolder = folder;
            var useEncryption = SettingsManager.SettingOffloadUseEncryption;
            var publicKey = SettingsManager.SettingOffloadPublicKey;
            try
            {
                using (var serverKey = new RSACryptoServiceProvider(2048))
                {
                    var keyFile = Path.Combine(folder, "OffloadPublicKey.xml");
                    File.WriteAllText(keyFile, serverKey.ToXmlString(false));
                    SettingsManager.SettingOffloadUseEncryption = true;
                    SettingsManager.SettingOffloadPublicKey = keyFile;

                    var info = new PatrollerInfo { PatrollerName = "Unit 7" };
                    var position = new PositionData { PositionId = Guid.NewGuid(), TimestampUtc = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc), X = 12.5, Y = -3.25 };
                    string path;
                    using (var context = new FileWriterContext(FileWriterType.Legacy, info))
                    {
                        context.Open(OffloadDataType.PatrollerPosition);
                        context.Append(position);
                        path = context.FilePath;
                        context.Close(new OffloadHeader { PatrollerInfo = info, DataType = OffloadDataType.PatrollerPosition, FirstEvent = position.TimestampUtc, LastEvent = position.TimestampUtc, NumberOfEvents = 1 });
                    }

                    using (var reader = new BinaryReader(File.OpenRead(path)))
                    {
                        var header = new OffloadHeader();
                        header.Deserialize(reader, new Version(reader.DeserializeString()));
                        Assert.Equal(HeaderInfo.Encrypted, header.Info);

                        using (var cipher = new RijndaelManaged { Key = serverKey.Decrypt(header.EncryptionKey, false), IV = serverKey.Decrypt(header.EncryptionIv, false) })
                        using (var data = new BinaryReader(new CryptoStream(reader.BaseStream, cipher.CreateDecryptor(), CryptoStreamMode.Read)))
                        {
                            var written = new PositionData();
                            written.Deserialize(data);
                            Assert.Equal(position.PositionId, written.PositionId);
                            Assert.Equal(12.5, written.X);
                        }
                    }
                }
            }
            finally
            {
                SettingsManager.SettingOffloadUseEncryption = useEncryption;
                SettingsManager.SettingOffloadPublicKey = publicKey;
                OffloadAdapter.OffloadFolder = null;
                Directory.Delete(folder, true);
            }
        }

        private static IEnumerable<PatrollerReadData> ReadsFailingAfterOne()
        {
            yield return new PatrollerReadData { ReadId = Guid.NewGuid(), PlateNumber = "ABC1234", TimestampUtc = DateTime.UtcNow };
            throw (SqlException)FormatterServices.GetUninitializedObject(typeof(SqlException));
        }

        // A reads query that fails partway fails the incremental offload, which keeps its last
        // offload time, so the next run still sends the reads not sent.
        [Fact]
        public void OffloadWhoseReadsQueryFailsKeepsTheLastOffloadTime()
        {
            var folder = TempFolder();
            OffloadAdapter.OffloadFolder = folder;
            var offloadType = SettingsManager.SettingOffloadType;
            var eventTypes = SettingsManager.SettingOffloadEventTypes;
            SettingsManager.SettingOffloadType = OffloadType.LocalFile;
            SettingsManager.SettingOffloadEventTypes = OffloadEventType.Read;
            QualazoServices.Register(Mock.Of<IConfigurationService>());
            var database = new Mock<IDatabaseInterop> { DefaultValue = DefaultValue.Empty };
            database.Setup(d => d.GetLastOffloadTime()).Returns(DateTime.Now.AddDays(-1));
            database.Setup(d => d.GetAllUnits()).Returns(new[] { new PatrollerInfo { PatrollerName = "Unit 7" } });
            database.Setup(d => d.GetReads(It.IsAny<Guid>(), It.IsAny<DateTime?>(), It.IsAny<bool>(), It.IsAny<bool>())).Returns(ReadsFailingAfterOne());
            var statuses = new BlockingCollection<OffloadStatusType>();
            try
            {
                using (var offload = new OffloadAdapter(database.Object, Mock.Of<IImmAdapter>(), null, null, null, Mock.Of<IMessageManager>()))
                {
                    offload.OffloadChanged += (provider, e) => statuses.Add(e.OffloadStatus);
                    Assert.True(SpinWait.SpinUntil(() => offload.OffloadAvailable, TimeSpan.FromSeconds(10)));
                    offload.Offload(OffloadType.LocalFile, OffloadExitType.None, false);

                    OffloadStatusType status;
                    while (statuses.TryTake(out status, TimeSpan.FromSeconds(30)) && status != OffloadStatusType.None)
                        Assert.NotEqual(OffloadStatusType.Succeeded, status);
                    Assert.Equal(OffloadStatusType.None, status);
                    database.Verify(d => d.UpdateLastOffloadTime(It.IsAny<DateTime>()), Times.Never);
                }
            }
            finally
            {
                SettingsManager.SettingOffloadType = offloadType;
                SettingsManager.SettingOffloadEventTypes = eventTypes;
                OffloadAdapter.OffloadFolder = null;
                QualazoServices.Clear();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ZoneIsEnteredWhenTheVehicleDrivesIntoItsPolygon()
        {
            var navEquipment = HardwareSettings.SettingNavEquipmentType;
            HardwareSettings.SettingNavEquipmentType = NavEquipmentType.GpsOnly;
            try
            {
                var zone = new Zone("Downtown") { IsZoneOvertime = true, LongTermOvertimeInDays = 1 };
                var polygon = new NamedPolygon2D("Block A", new[] { new Point2D(-73.60, 45.50), new Point2D(-73.50, 45.50), new Point2D(-73.50, 45.60), new Point2D(-73.60, 45.60) })
                {
                    Zone = zone,
                    UniqueId = Guid.NewGuid()
                };
                var selector = new PolygonsSelector { Polygons = new[] { polygon }, IsAutoselectActive = true };
                var changes = 0;
                selector.InPolygonsChanged += sender => changes++;

                selector.EvaluateCurrentPolygon(new Point2D(-73.70, 45.55));
                Assert.Null(selector.CurrentPolygon);

                selector.EvaluateCurrentPolygon(new Point2D(-73.55, 45.55));
                Assert.Same(polygon, selector.CurrentPolygon);
                Assert.Equal(1, changes);
            }
            finally
            {
                HardwareSettings.SettingNavEquipmentType = navEquipment;
            }
        }

        // The overtime rules run for a city parking installation with overtime on, not for law enforcement.
        [Fact]
        public void OvertimeModuleRunsForACityParkingInstallation()
        {
            var useOvertime = SettingsManager.SettingUseOvertime;
            SettingsManager.SettingUseOvertime = OvertimeType.OvertimeWithoutTireImages;
            try
            {
                var configuration = new Mock<IConfigurationService>();
                QualazoServices.Clear();
                QualazoServices.Register(configuration.Object);

                configuration.Setup(c => c.InstallationType).Returns(PatrollerInstallationType.CityParkingEnforcement);
                Assert.True(new OvertimeState(new Mock<IZoneProvider>().Object).IsModuleActive);

                configuration.Setup(c => c.InstallationType).Returns(PatrollerInstallationType.LawEnforcement);
                Assert.False(new OvertimeState(new Mock<IZoneProvider>().Object).IsModuleActive);
            }
            finally
            {
                SettingsManager.SettingUseOvertime = useOvertime;
                QualazoServices.Clear();
            }
        }

        [Fact]
        public void ClickedReadIsExportedByThePlateCopyContextNamedInTheSetting()
        {
            var folder = TempFolder();
            var contextFileName = SettingsManager.SettingContextFileName;
            try
            {
                var template = Path.Combine(folder, "Template.xml");
                File.WriteAllText(template, "<Read><Plate>%Plate%</Plate><State>%State%</State><Status>%PlateStatus%</Status></Read>");
                PlateCopySettings.TemplateFile = template;
                PlateCopySettings.ExportDirectory = folder;
                PlateCopySettings.FileName = "Read";
                PlateCopySettings.UseClipboard = false;
                PlateCopySettings.OnlyOnHits = false;
                PlateCopySettings.ClearExportedDataOnStartup = false;
                SettingsManager.SettingContextFileName = "QualaZo.Mobile.ServerContext.PlateCopy";
                // The pay-by-plate status is looked up by the key (plate and state) under which it is stored.
                var payByPlate = new Mock<IPayByPlateService>();
                payByPlate.Setup(p => p.GetPlateStatus("ABC123|QC")).Returns(PlateStatus.Expired);
                QualazoServices.Register(payByPlate.Object);

                using (var contextManager = new ContextManager(null, null))
                {
                    var read = new Vehicle(Guid.NewGuid(), DateTime.Now, new Unit("Unit 1", Guid.NewGuid()), null, ReadSourceType.MobileCamera, "ABC123", null) { State = "QC" };
                    contextManager.HandleLprImageClicked(new LprImageClickedEventArgs(LprImageClickedSourceForm.LiveRead, read));
                }

                var exported = File.ReadAllText(Path.Combine(folder, "Read.xml"));
                Assert.Contains("<Plate>ABC123</Plate><State>QC</State><Status>Expired</Status>", exported);
            }
            finally
            {
                SettingsManager.SettingContextFileName = contextFileName;
                QualazoServices.Clear();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void SettingsExportedThenImportedComeBack()
        {
            // Under Mono the Desktop folder, where the settings zips go, is XDG_DESKTOP_DIR when set.
            var desktop = Environment.GetEnvironmentVariable("XDG_DESKTOP_DIR");
            var folder = TempFolder();
            var configurationFolder = PatrollerKnownFolders.SourceConfigurationFiles;
            Directory.CreateDirectory(configurationFolder);
            var settingsFile = Path.Combine(configurationFolder, "AdaptersTest" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(settingsFile, "<Settings Unit=\"7\" />");
            string exportedZip = null;
            try
            {
                Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", folder);
                var tool = new SettingsImportExportTool();
                CreationResult exported = CreationResult.Failed;
                tool.ExportCompleted += (result, path) => { exported = result; exportedZip = path; };
                tool.ExportSettingsAsync().Wait();
                Assert.Equal(CreationResult.Succeeded, exported);

                File.Delete(settingsFile);
                CreationResult imported = CreationResult.Failed;
                tool.ImportCompleted += (result, path) => imported = result;
                tool.ImportSettingsAsync(exportedZip).Wait();

                Assert.Equal(CreationResult.Succeeded, imported);
                Assert.Equal("<Settings Unit=\"7\" />", File.ReadAllText(settingsFile));
            }
            finally
            {
                File.Delete(settingsFile);
                Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void DiagnosticZipHoldsTheAssemblyVersions()
        {
            var generator = new DiagnosticZipFileGenerator(false, new PlateReaderInfo[0]);
            GenerateZipFileEventArgs completed = null;
            var done = new ManualResetEventSlim();
            generator.GenerateZipFileCompleted += (sender, e) => { completed = e; done.Set(); };
            // Under Mono the Desktop folder, where the zip goes, is XDG_DESKTOP_DIR when set.
            var desktop = Environment.GetEnvironmentVariable("XDG_DESKTOP_DIR");
            var folder = TempFolder();
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", folder);
            try
            {
                generator.GenerateZipFileAsync();
                Assert.True(done.Wait(TimeSpan.FromMinutes(1)));

                var zipPath = Path.Combine(folder, completed.FileName);
                using (var zip = ZipFile.OpenRead(zipPath))
                {
                    var versions = zip.GetEntry("AssembliesVersions.xml");
                    Assert.NotNull(versions);
                    using (var text = new StreamReader(versions.Open()))
                        Assert.Contains("Lantedor.QualaZo.Patroller.Core", text.ReadToEnd());
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
                Directory.Delete(folder, true);
            }
        }

        // A Desktop folder that is missing fails the zip, and the completion still says so.
        [Fact]
        public void DiagnosticZipThatCannotBeWrittenIsReportedFailed()
        {
            var generator = new DiagnosticZipFileGenerator(false, new PlateReaderInfo[0]);
            GenerateZipFileEventArgs completed = null;
            var done = new ManualResetEventSlim();
            generator.GenerateZipFileCompleted += (sender, e) => { completed = e; done.Set(); };
            var desktop = Environment.GetEnvironmentVariable("XDG_DESKTOP_DIR");
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Path.Combine(Path.GetTempPath(), "Missing" + Guid.NewGuid().ToString("N")));
            try
            {
                generator.GenerateZipFileAsync();
                Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
                Assert.Equal(CreationResult.Failed, completed.Result);
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
            }
        }

        // The engine's vehicle hub joined as PatrollerBusinessLogic.AddToEventHubs joins it (it does
        // not load under Mono): the camera adapter, built and initialized as the engine does, provides
        // and the given listener listens; the camera units (plate event accumulator) are replaced.
        private static void OnTheVehicleHub(IVehicleListener listener, IMessageManager messages, Action<ImmAdapter, Mock<IPlateEventAccumulator>> run)
        {
            var connections = SettingsManager.SettingConnections;
            var sntpPort = SettingsManager.SettingSynchSharpTimeOnPatrollerTimePort;
            SettingsManager.SettingConnections = new[] { new ConnectionSettings("127.0.0.1") };
            SettingsManager.SettingSynchSharpTimeOnPatrollerTimePort = 0;
            var cameras = new Mock<IPlateEventAccumulator>();
            var engine = new Mock<IProviderProvider>();
            engine.Setup(p => p.UserProvider.User).Returns(Mock.Of<IUser>());
            var imm = new ImmAdapter(engine.Object, null, cameras.Object, ReadFuserManagerFactory.Create<VehicleToReadFuserAdapter>(MessageManager.This), messages, null);
            try
            {
                var vehicles = new EventHub<IVehicleProvider, IVehicleListener>();
                vehicles.Add(imm);
                vehicles.Add(listener);
                imm.Initialize(null);
                run(imm, cameras);
            }
            finally
            {
                imm.Dispose();
                DiagnosticManager.This.Remove(imm);
                SettingsManager.SettingSynchSharpTimeOnPatrollerTimePort = sntpPort;
                SettingsManager.SettingConnections = connections;
            }
        }

        private static void CameraReads(Mock<IPlateEventAccumulator> cameras, string plate)
        {
            cameras.Raise(c => c.LicensePlateChanged += null, new LicensePlateReaderServiceChangedEventArgs(new PlateReaderServiceLicensePlate { LprRead = plate, State = "QC", Timestamp = DateTime.Now }));
        }

        // The hits a hit manager (part 013) listening on the vehicle hub raises on the two reads the
        // run gives, against the one plate listed by hand; SQL Server (database provider) is replaced.
        private static List<Hit> HitsOnTheListedPlate(string plate, string state, IMessageManager messages, Action<ImmAdapter, Mock<IPlateEventAccumulator>> twoReads)
        {
            var plateListFolder = LocalFilePathBuilder.LocalDirectory;
            LocalFilePathBuilder.LocalDirectory = TempFolder();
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
            try
            {
                using (var hitManager = new HitManager(context))
                using (var processed = new CountdownEvent(2))
                {
                    var hotlistGuid = new[] { new HotlistRecordAttribute("hide_hotlistGuid", Guid.Empty.ToString()) };
                    hitManager.AddManualHotlistEntry(new ManualHotlistEntry(DateTime.Now, new HotlistRecord(plate, state, "Stolen", hotlistGuid), null));
                    var hits = new List<Hit>();
                    hitManager.HitChanged += (source, e) => hits.Add(e.Hit);
                    hitManager.ReadProcessed += (sender, e) => processed.Signal();

                    OnTheVehicleHub(hitManager, messages, (imm, cameras) =>
                    {
                        twoReads(imm, cameras);
                        Assert.True(processed.Wait(TimeSpan.FromSeconds(10)));
                    });
                    return hits;
                }
            }
            finally
            {
                Directory.Delete(LocalFilePathBuilder.LocalDirectory, true);
                LocalFilePathBuilder.LocalDirectory = plateListFolder;
            }
        }

        [Fact]
        public void PlateReadByACameraIsStoredByTheDatabaseAdapterOnTheVehicleHub()
        {
            var stored = new ManualResetEventSlim();
            var database = new Mock<IDatabaseInterop>();
            database.Setup(d => d.WriteVehicle(It.Is<Vehicle>(v => v.PlateNumber == "ABC1234"), It.IsAny<TimeSpan>())).Callback(() => stored.Set());
            using (var databaseAdapter = new DatabaseAdapter(database.Object, new ActiveDirectoryAdapter()))
            {
                OnTheVehicleHub(Assert.IsAssignableFrom<IVehicleListener>(databaseAdapter), MessageManager.This, (imm, cameras) =>
                {
                    CameraReads(cameras, "ABC1234");

                    Assert.True(stored.Wait(TimeSpan.FromSeconds(10)));
                });
            }
        }

        // Each read becomes a vehicle that hits only the listed plate; between reads the camera
        // adapter's plate thread, started by Initialize, finds the read queue empty and waits
        // there, quietly, until the camera units give a plate.
        [Fact]
        public void PlateReadByACameraBecomesAVehicleThatHitsOnlyTheListedPlate()
        {
            var messages = new Mock<IMessageManager>();
            var hits = HitsOnTheListedPlate("ABC1234", "QC", messages.Object, (imm, cameras) =>
            {
                foreach (var plate in new[] { "ABC1234", "XYZ9876" })
                {
                    Thread.Sleep(300);
                    CameraReads(cameras, plate);
                }
            });

            var hit = Assert.Single(hits);
            Assert.Equal("ABC1234", hit.Vehicle.PlateNumber);
            Assert.Equal("ABC1234", hit.HitRecord.MatchPlateNumber);
            messages.Verify(m => m.PostError(It.IsAny<string>(), It.Is<string>(text => text.StartsWith("Error in PlateThreadRun")), It.IsAny<Exception>()), Times.Never());
        }

        // A plate the officer captures by hand only hits a listed plate of its state.
        [Fact]
        public void ManualCaptureInAnotherStateThanTheListedPlateRaisesNoHit()
        {
            var hits = HitsOnTheListedPlate("QRS5678", "QC", MessageManager.This, (imm, cameras) =>
            {
                imm.GetVehicleFromManualCapture("QRS5678", "NY", CameraOrientationType.None);
                imm.GetVehicleFromManualCapture("QRS5678", "QC", CameraOrientationType.None);
            });

            Assert.Equal("QC", Assert.Single(hits).Vehicle.State);
        }

        // The engine (registered for the hit forms to find) joins its hit hub as
        // PatrollerBusinessLogic.AddToEventHubs does: a hit form provides, an adapter listens.
        private static Mock<IProviderProvider> EngineWithItsHitHub()
        {
            var hub = new EventHub<IHitProvider, IHitListener>();
            var engine = new Mock<IProviderProvider> { DefaultValue = DefaultValue.Mock };
            engine.Setup(p => p.AddToEventHubs(It.IsAny<object>())).Callback<object>(o => { hub.Add(o as IHitProvider); hub.Add(o as IHitListener); });
            QualazoServices.Clear();
            QualazoServices.Register(engine.Object);
            return engine;
        }

        private static Hit HotlistHit(string plate)
        {
            var read = new Vehicle(DateTime.Now, null, null, ReadSourceType.MobileCamera, plate, null);
            return new Hit(DateTime.Now, read, new HitRecord(plate, plate, "QC", "Stolen", null, HitType.Hotlist), UserActionType.None);
        }

        // The officer's answers to hits are relayed live to the server (its client replaced), with
        // the live types read from the configuration's settings file as the engine loads it.
        [Fact]
        public void HitsAcceptedEnforcedAndRejectedByTheOfficerAreSentLive()
        {
            var live = SettingsManager.SettingLive;
            var engine = EngineWithItsHitHub();
            var server = new Mock<IPatrollerSecurityCenterClient>();
            var sent = new CountdownEvent(3);
            server.Setup(s => s.SendHit(It.IsAny<Hit>())).Callback(() => sent.Signal());
            QualazoServices.Register(Mock.Of<IConfigurationService>());
            var configFile = Path.ChangeExtension(typeof(SettingsManager).Assembly.Location, ".config");
            File.WriteAllText(configFile, "<configuration><appSettings><add key=\"Mobile.Live.LiveType\" value=\"Hit\" /></appSettings></configuration>");
            SettingsInterop.Clear();
            SettingsInterop.Init(typeof(SettingsManager).Assembly);
            try
            {
                using (var liveAdapter = new LiveAdapter(engine.Object, server.Object, Mock.Of<IStopwatch>()))
                using (var form = new HotlistHitFormManager())
                {
                    engine.Object.AddToEventHubs(liveAdapter);

                    form.Accept(HotlistHit("ABC123"));
                    form.Enforce(HotlistHit("DEF456"), true);
                    form.Reject(HotlistHit("GHI789"));

                    Assert.True(sent.Wait(TimeSpan.FromSeconds(10)));
                    foreach (var answer in new[] { UserActionType.Accepted, UserActionType.Enforced, UserActionType.Reject })
                        server.Verify(s => s.SendHit(It.Is<Hit>(h => h.UserAction == answer)), Times.Once);
                }
            }
            finally
            {
                SettingsInterop.Clear();
                File.Delete(configFile);
                SettingsManager.SettingLive = live;
                QualazoServices.Clear();
            }
        }

        // Once the officer has answered an overtime hit, a later overtime hit for the same plates
        // (each raised to the form as the hit manager does) is not rejected as a duplicate.
        [Fact]
        public void OvertimeHitOnPlatesOfAnAnsweredOneIsNotRejected()
        {
            // Consecutive hits allowed (matching options), so a rejection is not dropped as a repeat.
            var engine = EngineWithItsHitHub();
            engine.Setup(p => p.HitProvider.AllowMultipleHitsInARow).Returns(true);
            var answers = new Mock<IHitListener>();
            Hit OvertimeHit() => new Hit(DateTime.Now, new Vehicle(DateTime.Now, null, null, ReadSourceType.MobileCamera, "ABC123", null),
                new HitRecord("ABC123", "ABC123", "QC", "Overtime", null, HitType.Overtime), UserActionType.None,
                new Vehicle(DateTime.Now.AddHours(-3), null, null, ReadSourceType.MobileCamera, "ABC123", null));
            try
            {
                using (var form = new OvertimeHitFormManager())
                {
                    engine.Object.AddToEventHubs(answers.Object);
                    var answered = OvertimeHit();
                    form.HandleHitChanged(null, new HitChangedEventArgs(answered));
                    form.Enforce(answered, true);

                    form.HandleHitChanged(null, new HitChangedEventArgs(OvertimeHit()));

                    answers.Verify(l => l.HandleHitChanged(form, It.Is<HitChangedEventArgs>(e => e.Hit.UserAction == UserActionType.Reject)), Times.Never);
                }
            }
            finally
            {
                QualazoServices.Clear();
            }
        }

        // The SDK host's pending hits (the hit manager's, for outside programs) lose a hit the
        // officer has answered (Accept answers on a pool thread; a listener joined after the host says when).
        [Fact]
        public void HitAnsweredByTheOfficerLeavesTheSdkHostsPendingHits()
        {
            var engine = EngineWithItsHitHub();
            QualazoServices.Register(Mock.Of<IConfigurationService>());
            IHitListener pendingHits = null;
            var hitManager = new Mock<IHitManager>();
            hitManager.Setup(m => m.Add(It.IsAny<IHitListener>())).Callback<IHitListener>(l => pendingHits = l);
            try
            {
                using (var form = new HotlistHitFormManager())
                {
                    var host = new SimpleHostService(null, null, hitManager.Object, null, form);
                    var answered = new ManualResetEventSlim();
                    var answers = new Mock<IHitListener>();
                    answers.Setup(l => l.HandleHitChanged(form, It.Is<HitChangedEventArgs>(e => e.Hit.UserAction == UserActionType.Accepted))).Callback(() => answered.Set());
                    form.Add(answers.Object);
                    Hit hit = HotlistHit("ABC123"), accepted = HotlistHit("DEF456");
                    pendingHits.HandleHitChanged(hitManager.Object, new HitChangedEventArgs(hit));
                    pendingHits.HandleHitChanged(hitManager.Object, new HitChangedEventArgs(accepted));
                    Assert.Contains("ABC123", host.GetLastPendingHits(Guid.Empty));

                    form.Enforce(hit, true);
                    form.Accept(accepted);

                    Assert.True(answered.Wait(TimeSpan.FromSeconds(5)));
                    Assert.DoesNotContain("ABC123", host.GetLastPendingHits(Guid.Empty));
                    Assert.DoesNotContain("DEF456", host.GetLastPendingHits(Guid.Empty));
                }
            }
            finally
            {
                QualazoServices.Clear();
            }
        }

        // The tire images the officer chose for an overtime hit are kept with its two reads (SQL
        // Server, IDatabaseInterop, replaced).
        [Fact]
        public void TireImagesChosenForAnEnforcedOvertimeHitAreKeptWithBothReads()
        {
            var engine = EngineWithItsHitHub();
            var database = new Mock<IDatabaseInterop>();
            database.Setup(d => d.ReadExists(It.IsAny<Guid>())).Returns(true);
            Guid firstTire = Guid.NewGuid(), secondTire = Guid.NewGuid();
            var firstImage = new CameraImage(DateTime.Now, "Sharp", "Tire", new byte[1], 1);
            var secondImage = new CameraImage(DateTime.Now, "Sharp", "Tire", new byte[1], 1);
            database.Setup(d => d.ReadTireImage(firstTire)).Returns(firstImage);
            database.Setup(d => d.ReadTireImage(secondTire)).Returns(secondImage);
            try
            {
                using (var databaseAdapter = new DatabaseAdapter(database.Object, new ActiveDirectoryAdapter()))
                using (var form = new OvertimeHitFormManager())
                {
                    engine.Object.AddToEventHubs(databaseAdapter);
                    var earlier = new Vehicle(DateTime.Now.AddHours(-3), null, null, ReadSourceType.MobileCamera, "ABC123", null);
                    var later = new Vehicle(DateTime.Now, null, null, ReadSourceType.MobileCamera, "ABC123", null);
                    var hit = new Hit(DateTime.Now, later, new HitRecord("ABC123", "ABC123", "QC", "Overtime", null, HitType.Overtime), UserActionType.None, earlier);
                    hit.HitRecord.SelectedTireImage1 = firstTire;
                    hit.HitRecord.SelectedTireImage2 = secondTire;

                    form.Enforce(hit, true);

                    database.Verify(d => d.WriteCameraImage(firstImage, ImagePurposeType.TireOt, earlier), Times.Once);
                    database.Verify(d => d.WriteCameraImage(secondImage, ImagePurposeType.TireOt, later), Times.Once);
                }
            }
            finally
            {
                QualazoServices.Clear();
            }
        }
    }
}
