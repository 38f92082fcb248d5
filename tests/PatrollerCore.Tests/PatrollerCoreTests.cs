using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Common.Sensors;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core;
using Lantedor.QualaZo.Patroller.Core.Communication.Adapters;
using Lantedor.QualaZo.Patroller.Core.Communication.Adapters.Offload;
using Lantedor.QualaZo.Patroller.Core.ReadFusing;
using Lantedor.QualaZo.Patroller.Core.Utilities;
using Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow;
using Lantedor.QualaZo.Patroller.Core.Xml.Serialization;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.QualaZo.Common.Xml;
using Lantedor.LicensePlateManagement.Common.Xml;
using Lantedor.QualaZo.Patroller.Core.Devices;
using Lantedor.QualaZo.Patroller.Core.Devices.Geolocation;
using Lantedor.QualaZo.Patroller.Core.IO.Ports;
using Lantedor.Geolocation;
using Lantedor.Geometry;
using Lantedor.QualaZo.Common.Geolocation;
using Lantedor.QualaZo.Common.Mapping;
using Lantedor.QualaZo.Patroller.Core.Positioning;
using Xunit;
using Mlpi = Lantedor.QualaZo.Common.Entities.Mlpi;
using MlpiLocation = Lantedor.QualaZo.Common.Entities.MlpiLocation;

namespace PatrollerCore.Tests
{
    // Part 015: the jobs of the Patroller's business logic whose code compiles and runs here.
    public class PatrollerCoreTests
    {
        private static string TempFile(string content)
        {
            var path = Path.Combine(Path.GetTempPath(), "PatrollerCore" + Guid.NewGuid().ToString("N") + ".log");
            File.WriteAllText(path, content);
            return path;
        }

        /// <summary>Keeps the given files beside the tests, to put them back with <see cref="RestoreFiles"/>.</summary>
        private static Dictionary<string, byte[]> SaveFiles(params string[] names)
        {
            return names.Select(name => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name))
                .ToDictionary(path => path, path => File.Exists(path) ? File.ReadAllBytes(path) : null);
        }

        private static void RestoreFiles(Dictionary<string, byte[]> saved)
        {
            foreach (var file in saved)
            {
                if (file.Value == null)
                    File.Delete(file.Key);
                else
                    File.WriteAllBytes(file.Key, file.Value);
            }
        }

        [Fact]
        public void ConfigurationServiceKeepsOnlyThisPatrollersSettingsAndRenamesIt()
        {
            var saved = SaveFiles("Options.config", "PatrollerSettings.xml");
            try
            {
                var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
                var unitId = Guid.NewGuid();
                File.WriteAllText(Path.Combine(baseDirectory, "Options.config"),
                    $"<configuration><appSettings><add key=\"ApplicationGuid\" value=\"{unitId}\" /></appSettings></configuration>");
                var stored = new SystemConfigurationXml();
                stored.PatrollerSpecificSettings.Add(new PatrollerSpecificSettingsXml { Id = Guid.NewGuid(), Name = "Other unit" });
                stored.PatrollerSpecificSettings.Add(new PatrollerSpecificSettingsXml { Id = unitId, Name = "This unit" });
                var settingsFile = Path.Combine(baseDirectory, "PatrollerSettings.xml");
                File.WriteAllText(settingsFile, stored.Serialize());

                var service = new ConfigurationService();
                service.Initializing();

                Assert.Equal(unitId, service.ApplicationGuid);
                var kept = Assert.Single(service.ServerSideSettings.PatrollerSpecificSettings);
                Assert.Equal("This unit", kept.Name);
                Assert.Single(SystemConfigurationXml.Deserialize(File.ReadAllText(settingsFile)).PatrollerSpecificSettings);

                service.UpdatePatrollerName("Unit 7");
                Assert.Equal("Unit 7", SystemConfigurationXml.Deserialize(File.ReadAllText(settingsFile)).PatrollerSpecificSettings[0].Name);
            }
            finally
            {
                RestoreFiles(saved);
            }
        }

        // Settings pushed by the server that differ from the saved ones are written to the
        // settings file and raise ConfigurationChanged (the engine then tells the program); the
        // same settings pushed again do neither.
        [Fact]
        public void ServerSettingsThatDifferAreSavedAndRaiseConfigurationChanged()
        {
            var saved = SaveFiles("Options.config", "PatrollerSettings.xml");
            var settingsFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PatrollerSettings.xml");
            var status = new StatusService();
            var raised = 0;
            status.ConfigurationChanged += (s, e) => raised++;
            QualazoServices.Clear();
            QualazoServices.Register(status);
            try
            {
                var unitId = Guid.NewGuid();
                File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Options.config"),
                    $"<configuration><appSettings><add key=\"ApplicationGuid\" value=\"{unitId}\" /></appSettings></configuration>");
                File.Delete(settingsFile);
                var service = new ConfigurationService();
                service.Initializing();

                // As the server sends them: XML, read on arrival.
                var pushed = new SystemConfigurationXml();
                pushed.PatrollerSpecificSettings.Add(new PatrollerSpecificSettingsXml { Id = unitId, Name = "Unit 9" });
                var xml = pushed.Serialize();
                service.OnPatrollerSettingsReceivedFromServer(SystemConfigurationXml.Deserialize(xml));
                Assert.Equal(1, raised);
                Assert.True(status.DirtyConfiguration);

                service.OnPatrollerSettingsReceivedFromServer(SystemConfigurationXml.Deserialize(xml));
                Assert.Equal(1, raised);

                // The file declares the UTF-8 it is written in, so it loads back as XML.
                Assert.Contains(XDocument.Load(settingsFile).Descendants("PatrollerSpecificSettings"), e => (string)e.Attribute("Name") == "Unit 9");
            }
            finally
            {
                QualazoServices.Clear();
                RestoreFiles(saved);
            }
        }

        [Fact]
        public void MlpiCounterWarnsWhenTheRowHoldsMoreReadsThanSpaces()
        {
            var zone = new Mlpi { Name = "Lot A", UniqueId = Guid.NewGuid() };
            var row = new MlpiLocation { Name = "Row 1", UniqueId = Guid.NewGuid(), SpaceCount = 2 };
            var counter = new MlpiReadLimitCounter();
            var warnings = new List<MlpiTooManyReadsEventArgs>();
            counter.CounterOverLimit += (s, e) => warnings.Add(e);
            counter.SetCurrentMlpiLocation(zone, row);

            // Disabled, reads are not counted.
            counter.StepCountUp();
            Assert.Equal(0, counter.GetCount(zone.UniqueId, row.UniqueId));

            counter.Enabled = true;
            counter.StepCountUp();
            counter.StepCountUp();
            Assert.Empty(warnings);
            counter.StepCountUp();

            var warning = Assert.Single(warnings);
            Assert.Equal("Lot A", warning.ZoneName);
            Assert.Equal("Row 1", warning.RowName);
            Assert.Equal(2, warning.SpaceCountLimit);
            Assert.Equal(3, warning.CurrentReadCount);
        }

        [Fact]
        public void MlpiCounterStepsDownToZeroAndReloadsCountsFromTheDatabase()
        {
            var zoneId = Guid.NewGuid();
            var rowId = Guid.NewGuid();
            var counter = new MlpiReadLimitCounter { Enabled = true };
            counter.InitReadCounts(new Dictionary<KeyValuePair<Guid, Guid>, int> { { new KeyValuePair<Guid, Guid>(zoneId, rowId), 1 } });

            counter.StepCountDown(zoneId, rowId);
            counter.StepCountDown(zoneId, rowId);
            Assert.Equal(0, counter.GetCount(zoneId, rowId));

            // A reload zeroes the pairs it no longer holds.
            counter.InitReadCounts(new Dictionary<KeyValuePair<Guid, Guid>, int> { { new KeyValuePair<Guid, Guid>(zoneId, rowId), 4 } });
            counter.InitReadCounts(new Dictionary<KeyValuePair<Guid, Guid>, int>());
            Assert.Equal(0, counter.GetCount(zoneId, rowId));
        }

        [Fact]
        public void OffloadMergesBufferedAndNewPositionsInTimeOrder()
        {
            // The XML offload writer merges the positions it buffered with the new ones, by time.
            PositionData At(int minute) => new PositionData { TimestampUtc = new DateTime(2026, 1, 1, 8, minute, 0, DateTimeKind.Utc) };
            var buffered = new[] { At(0), At(3), At(7) };
            var incoming = new[] { At(1), At(5), At(9), At(10) };

            var merged = new SourcesSynchronizer<PositionData>(buffered, incoming, new PositionDataComparer()).ToList();

            Assert.Equal(new[] { 0, 1, 3, 5, 7, 9, 10 }, merged.Select(p => p.TimestampUtc.Minute));
            Assert.Equal(incoming, new SourcesSynchronizer<PositionData>(new PositionData[0], incoming, new PositionDataComparer()));
        }

        internal sealed class CameraRead : IReadForMultiCameraReadFuserAdapter
        {
            public CameraRead(string read, float confidenceScore)
            {
                Read = read;
                ConfidenceScore = confidenceScore;
                TimeStamp = DateTime.Now;
            }

            public float ConfidenceScore { get; }
            public string LprImageAsText => string.Empty;
            public string Read { get; }
            public string ShortDescriptionForLog => Read;
            public DateTime TimeStamp { get; }
        }

        [Fact]
        public void ReadFusionReleasesEachReadOnceItsLatencyHasPassed()
        {
            var released = new List<string>();
            var stopwatch = new SystemStopwatch();
            using (var done = new CountdownEvent(2))
            using (var manager = new MaxLatencyManager<string>(TimeSpan.FromMilliseconds(300), MessageManager.This, stopwatch, new AutoResetEvent(false)))
            {
                manager.LatencyReached += (s, e) => { lock (released) released.Add(e.Object + "@" + stopwatch.ElapsedMilliseconds); done.Signal(); };
                manager.Add("ABC123");
                manager.Add("XYZ789");

                Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
            }

            Assert.Equal(new[] { "ABC123", "XYZ789" }, released.Select(r => r.Split('@')[0]));
            Assert.All(released, r => Assert.True(long.Parse(r.Split('@')[1]) >= 300));
        }

        [Fact]
        public void SimulatedSerialPortReplaysTheNavBoxLogAndAnswersRequests()
        {
            var file = TempFile(
                "2008-12-22 09:58:10.875\tOUT: >GET_ODOMETER_SCALE<\n" +
                "2008-12-22 09:58:10.900\tIN: >D,1<\n" +
                "2008-12-22 09:58:11.000\tIN: >D,2<\n");
            using (var port = new SimulatedSerialPort(file))
            {
                port.DataReceived += (s, e) => { };
                port.Open();

                // Only the lines the box sent (IN) are replayed.
                Assert.Equal(">D,1<", port.ReadExisting());
                port.Write(">GET_ODOMETER_SCALE<");
                Assert.Equal(">R_GET_ODOMETER_SCALE,0.0<", port.ReadExisting());
                Assert.Equal(">D,2<", port.ReadExisting());
                // At the end of the log, the replay starts over.
                Assert.Equal(">D,1<", port.ReadExisting());
            }
        }

        [Fact]
        public void GpsModuleReportsTheNmeaPositionsOfItsSerialPort()
        {
            // The serial simulation replays Gps.log one line a second; the corrupted sentence
            // (wrong checksum) is dropped.
            var port = new SimulatedSerialPort(TempFile(
                "$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*47\n" +
                "$GPRMC,123519,A,4907.038,N,01131.000,W,022.4,084.4,230394,003.1,W*78\n" +
                "$GPRMC,123519,A,4807.038,N,01131.000,W,022.4,084.4,230394,003.1,W*78\n"));
            Gps location = null;
            using (var received = new ManualResetEventSlim())
            using (var module = new GpsModule(port, new GpsSettings()))
            {
                module.LocationChanged += (s, e) => { location = e.Location; received.Set(); };
                module.Initialize();

                Assert.True(received.Wait(TimeSpan.FromSeconds(15)));
                Assert.Same(location, module.LastLocation);
            }

            Assert.True(location.HasFix);
            Assert.Equal(48.1173, location.Latitude, 4);
            Assert.Equal(-11.516667, location.Longitude, 4);
            Assert.Equal(41.4848, location.Speed, 4);
            Assert.Equal(84.4, location.Heading);
            Assert.Equal(8, location.SatelliteCount);
        }

        [Fact]
        public void AxisMjpegStreamIsSplitIntoItsImages()
        {
            // A local HTTP server plays the camera: three parts, the second one empty.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var prefix = $"http://localhost:{port}/";
            using (var server = new HttpListener())
            {
                server.Prefixes.Add(prefix);
                server.Start();
                var serve = server.GetContextAsync().ContinueWith(t =>
                {
                    var response = t.Result.Response;
                    response.ContentType = "multipart/x-mixed-replace; boundary=myboundary";
                    var body = Encoding.ASCII.GetBytes(
                        "--myboundary\r\nContent-Type: image/jpeg\r\n\r\nJPEG-ONE\r\n" +
                        "--myboundary\r\nContent-Type: image/jpeg\r\n\r\n\r\n" +
                        "--myboundary\r\nContent-Type: image/jpeg\r\n\r\nJPEG-TWO\r\n");
                    response.OutputStream.Write(body, 0, body.Length);
                    response.Close();
                });
                var parser = new WebRequestStreamParser("multipart/x-mixed-replace; boundary=myboundary", "--myboundary", MessageManager.This);
                var images = new List<string>();
                parser.ImageReceived += (s, e) => images.Add(Encoding.ASCII.GetString(e.ImageData));

                Assert.True(parser.RequestAndParseMjpegRequest(prefix + "axis-cgi/mjpg/video.cgi", null).Wait(TimeSpan.FromSeconds(20)));
                serve.Wait();

                Assert.Equal(new[] { "JPEG-ONE", "JPEG-TWO" }, images);
                Assert.Equal(2, parser.ContentCount);
                Assert.Equal(1, parser.SkipCount);
            }
        }

        [Fact]
        public void GpsOdometrySimulatorReplaysTheSimulationFile()
        {
            SettingsManager.SettingPathSimulationFile = TempFile(
                "GPS;lon=-73.5;lat=45.5;heading=90;speed=12.5;time=3\n" +
                "ODOMETRY;lon=1;lat=2;heading=180;speed=3;distance=42.5\n");
            GpsMeasure gps = null;
            Odometry odometry = null;
            var done = new ManualResetEventSlim();
            var simulator = new GpsOdometrySimulator();
            try
            {
                simulator.GpsChanged += (s, e) => gps = e.Gps;
                simulator.OdometryChanged += (s, e) => { odometry = e.Odometry; done.Set(); };

                Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
            }
            finally
            {
                simulator.Dispose();
            }

            Assert.Equal(-73.5, gps.Location.X);
            Assert.Equal(45.5, gps.Location.Y);
            Assert.Equal(12.5, gps.Speed);
            Assert.Equal(3, gps.NumSatellites);
            Assert.Equal(42.5, odometry.ArcLengthDistance);
            Assert.Equal(3, odometry.Speed);
        }

        [Fact]
        public void GpsMatcherFitsTheOdometryToTheGpsTrack()
        {
            // Odometry drives along its own x axis while the GPS sees the car going north.
            var matcher = new GpsMatcher();
            var start = new DateTime(2020, 1, 1, 12, 0, 0, DateTimeKind.Utc);
            var lastGps = new Point2D();
            for (var i = 0; i < 20; i++)
            {
                var time = start.AddSeconds(i);
                matcher.HandleOdometryChanged(null, new Lantedor.QualaZo.Patroller.Core.Communication.OdometryEventArgs(new Odometry(time, new Point2D(i * 20.0, 0), new Heading(0), 0, i * 20.0)));
                lastGps = new Point2D(-73.6, 45.5 + i * 20.0 / 111320.0);
                matcher.HandleGpsChanged(null, new Lantedor.QualaZo.Patroller.Core.Communication.GpsEventArgs(new GpsMeasure(time, lastGps, new Heading(90), 0, 8, 0)));
            }

            var diagnostics = new MapDiagnostics(null);
            Assert.True(matcher.ComputeGpsMatch(diagnostics));
            Assert.Equal(GpsState.GoodGps, diagnostics.GpsState);
            Assert.Equal(lastGps.X, matcher.Position.Location.X, 5);
            Assert.Equal(lastGps.Y, matcher.Position.Location.Y, 5);
        }

        [Fact]
        public void NavBoxSanitizerCarriesTheDistanceOverAnAccumulatorReset()
        {
            var sanitizer = new Lantedor.QualaZo.Patroller.Core.Devices.Sensors.NavBoxDataSanitizer(MessageManager.This);
            var distances = new List<long>();
            foreach (var raw in new long[] { 100, 150, 20, 50 })
            {
                var data = new Lantedor.QualaZo.Patroller.Core.Devices.Sensors.NavigationData { Distance = raw };
                sanitizer.SanitizeOdometry(data);
                distances.Add(data.Distance);
            }

            Assert.Equal(new long[] { 100, 150, 150, 180 }, distances);
        }

        [Fact]
        public void SafeThreadedBufferDeliversQueuedItemsInOrderOnItsThread()
        {
            var received = new List<int>();
            using (var done = new CountdownEvent(3))
            using (var buffer = new Lantedor.QualaZo.Patroller.Core.IO.Lpr.SafeThreadedBuffer<int>(10, false, MessageManager.This))
            {
                buffer.ItemReceived += item => { received.Add(item); done.Signal(); };
                buffer.Enqueue(new[] { 1, 2, 3 });
                Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
            }

            Assert.Equal(new[] { 1, 2, 3 }, received);
        }

        [Fact]
        public void SafeThreadedBufferKeepsDeliveringAfterASubscriberThrowsOnce()
        {
            var received = new List<int>();
            using (var done = new CountdownEvent(2))
            using (var buffer = new Lantedor.QualaZo.Patroller.Core.IO.Lpr.SafeThreadedBuffer<int>(10, false, new Moq.Mock<IMessageManager>().Object))
            {
                buffer.ItemReceived += item =>
                {
                    received.Add(item);
                    done.Signal();
                    if (item == 1)
                        throw new InvalidOperationException("subscriber fails once");
                };
                buffer.Enqueue(new[] { 1 });
                buffer.Enqueue(new[] { 2 });
                Assert.True(done.Wait(TimeSpan.FromSeconds(5)));
            }

            Assert.Equal(new[] { 1, 2 }, received);
        }

        [Fact]
        public void ReadFusionReleasesTheQueuedReadsAfterAHandlerThrows()
        {
            var released = new List<string>();
            using (var handling = new ManualResetEventSlim())
            using (var gate = new ManualResetEventSlim())
            using (var done = new CountdownEvent(3))
            using (var manager = new MaxLatencyManager<string>(TimeSpan.Zero, new Moq.Mock<IMessageManager>().Object, new SystemStopwatch(), new AutoResetEvent(false)))
            {
                manager.LatencyReached += (s, e) =>
                {
                    lock (released) released.Add(e.Object);
                    done.Signal();
                    handling.Set();
                    gate.Wait(TimeSpan.FromSeconds(5));
                    if (e.Object != "XYZ789")
                        throw new InvalidOperationException("handler fails");
                };
                // Two reads come while the handler of the first one runs; then each of the first
                // two handlers throws, and no further Add wakes the output thread.
                manager.Add("GATE");
                Assert.True(handling.Wait(TimeSpan.FromSeconds(5)));
                manager.Add("ABC123");
                manager.Add("XYZ789");
                gate.Set();

                Assert.True(done.Wait(TimeSpan.FromSeconds(5)));
            }

            Assert.Equal(new[] { "GATE", "ABC123", "XYZ789" }, released);
        }

        [Fact]
        public void FullHitValidationCacheKeepsItsOldestHitWhenACachedHitIsUpdated()
        {
            var cache = new Lantedor.QualaZo.Patroller.Core.PayByPlate.HitValidationCache();
            var hits = Enumerable.Range(0, 1000).Select(i => Guid.NewGuid()).ToList();
            hits.ForEach(hit => cache[hit] = false);

            cache[hits[500]] = true;

            Assert.True(cache.ContainsHit(hits[0]));
            Assert.False(cache[hits[0]]);
        }

        private sealed class SetClock : Lantedor.QualaZo.Common.Infrastructure.Interfaces.IDateTimeProvider
        {
            public DateTime Now = new DateTime(2026, 1, 1, 8, 0, 0, DateTimeKind.Utc);
            public DateTime GetUtcNowDateTime() => Now;
        }

        [Fact]
        public void VariableRateDoesNotRiseRightAfterHighDelaysSeenDuringItsGracePeriod()
        {
            var clock = new SetClock();
            var start = clock.Now;
            // Grace 10 s; up after 2 s without a delay of 1 s or more; down over 5 s.
            var rate = new Lantedor.QualaZo.Patroller.Core.Timers.VariableRate(5, 1, 10, 1, TimeSpan.FromSeconds(10),
                TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(2), clock);

            clock.Now = start.AddSeconds(9);
            rate.Verify(TimeSpan.FromSeconds(2));
            clock.Now = start.AddSeconds(10.5);
            rate.Verify(TimeSpan.Zero);

            Assert.Equal(5, rate.CurrentRate);
        }

        [Fact]
        public void ReadIsForwardedWhenItsContextImagesCannotBeCaptured()
        {
            var cameras = new Moq.Mock<IExternalCameraManager>();
            cameras.Setup(c => c.GetReadImages(Moq.It.IsAny<ReadImageParameters>())).Throws(new IOException("camera fails"));
            var readImages = new ReadImageManager(new Lantedor.QualaZo.Common.Timers.StandardTimerFactory());
            var forwarded = new List<string>();
            using (var workflow = new AdditionalContextImagesWorkflow(cameras.Object, readImages, new Moq.Mock<Lantedor.QualaZo.Common.Imaging.IImageStitcher>().Object))
            {
                workflow.AdditionalContextImagesAdded += (s, e) => forwarded.Add(e.Vehicle.PlateNumber);
                readImages.AddRead(new Vehicle(DateTime.Now, null, null, Lantedor.QualaZo.Common.Enumerations.ReadSourceType.MobileCamera, "ABC123", null), 30);
            }

            Assert.Equal(new[] { "ABC123" }, forwarded);
        }

        [Fact]
        public void MessoaCameraPassesOnOnlyTheBytesOfEachJpegFrame()
        {
            var rtsp = new Moq.Mock<RtspClientSharp.IRtspClient>();
            byte[] image = null;
            using (var camera = new MessoaExternalCamera("A", new Moq.Mock<IMessoaC251A>().Object, "", MessageManager.This, rtsp.Object))
            {
                camera.ImageReceived += (s, e) => image = e.ImageData;
                var buffer = new byte[] { 7, 7, 0xFF, 0xD8, 0xFF, 0xD9, 7 };
                rtsp.Raise(r => r.FrameReceived += null, rtsp.Object, new RtspClientSharp.RawFrames.Video.RawJpegFrame(DateTime.UtcNow, new ArraySegment<byte>(buffer, 2, 4)));
            }

            Assert.Equal(new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 }, image);
        }

        [Fact]
        public void CaptureDelayWrittenWithADecimalCommaIsKeptWhereTheCultureUsesOne()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            var baseline = new DateTime(2020, 1, 1, 8, 0, 0, DateTimeKind.Utc);
            try
            {
                Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                var parameters = new ReadImageParameters("A:1,5s", 30, baseline, new Lantedor.QualaZo.Common.Timers.StandardTimerFactory());

                Assert.Equal(baseline.AddSeconds(1.5), parameters.Times.Single().When);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void HitAttributesKeepTextWrittenAsCdataOrPreservedWhitespace()
        {
            var hit = new HitXml();
            using (var reader = System.Xml.XmlReader.Create(new StringReader("<Hit><Attributes><Attribute name=\"Note\"><![CDATA[a < b]]></Attribute></Attributes></Hit>")))
            {
                reader.MoveToContent();
                hit.Deserialize(reader);
            }
            hit.Attributes = hit.Attributes.Replace("</Attributes>", "<Attribute name=\"Gap\" xml:space=\"preserve\"> </Attribute></Attributes>");
            var text = new StringBuilder();
            using (var writer = System.Xml.XmlWriter.Create(text))
            {
                hit.Serialize(writer);
            }

            var attributes = XElement.Parse(text.ToString(), LoadOptions.PreserveWhitespace).Elements().Single().Elements().ToList();
            Assert.Equal(new[] { "a < b", " " }, attributes.Select(a => a.Value));
        }
    }
}
