using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Lantedor.Geolocation;
using Lantedor.Geometry;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Infrastructure.Interfaces;
using Lantedor.QualaZo.Common.Networking;
using Lantedor.QualaZo.Common.Sensors;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core;
using Lantedor.QualaZo.Patroller.Core.Communication.Adapters;
using Lantedor.QualaZo.Patroller.Core.Devices;
using Lantedor.QualaZo.Patroller.Core.Devices.Sensors;
using Lantedor.QualaZo.Patroller.Core.Devices.Sensors.Ip;
using Lantedor.QualaZo.Patroller.Core.IO.Lpr;
using Lantedor.QualaZo.Patroller.Core.IO.Ports;
using Lantedor.QualaZo.Patroller.Core.Positioning;
using Lantedor.QualaZo.Patroller.Core.ReadFusing;
using Lantedor.QualaZo.Patroller.Core.Utilities;
using Moq;
using Xunit;
using CameraOrientationType = Lantedor.QualaZo.Common.Enumerations.CameraOrientationType;
using GpsEventArgs = Lantedor.QualaZo.Patroller.Core.Communication.GpsEventArgs;
using Odometry = Lantedor.QualaZo.Patroller.Core.Devices.Sensors.Odometry;

using CameraRead = PatrollerCore.Tests.PatrollerCoreTests.CameraRead;

namespace PatrollerCore.Tests
{
    // Part 015: devices, plate-reader input, positioning and read fusion.
    public class DevicesTests : IDisposable
    {
        private readonly NavEquipmentType m_navEquipmentType = HardwareSettings.SettingNavEquipmentType;

        public void Dispose()
        {
            HardwareSettings.SettingNavEquipmentType = m_navEquipmentType;
        }

        [Fact]
        public void HardwareModuleFactoryReplaysTheGpsAndNavBoxLogsInSimulation()
        {
            // Serial simulation replays Gps.log and NavBox.log from the program's folder.
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Gps.log"),
                "$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*47\n" +
                "$GPRMC,123519,A,4807.038,N,01131.000,W,022.4,084.4,230394,003.1,W*78\n");
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NavBox.log"),
                "2008-12-22 09:58:10.900\tIN: >R_GET_INERTIAL_POSITION,12.5,-3.25,10,90<\n");
            HardwareSettings.SettingNavEquipmentType = NavEquipmentType.None;

            Odometry odometry = null;
            using (var located = new ManualResetEventSlim())
            using (var measured = new ManualResetEventSlim())
            using (var module = new HardwareModuleFactory().Build(HardwareSettings.GetSettings(), new ConnectionSettings[0], true, MessageManager.This))
            {
                module.GpsModule.LocationChanged += (s, e) => located.Set();
                module.SerialNavBoxModule.OdometryUpdated += (s, e) => { odometry = e.Odometry; measured.Set(); };
                module.Initialize();

                Assert.True(located.Wait(TimeSpan.FromSeconds(15)));
                Assert.True(measured.Wait(TimeSpan.FromSeconds(15)));
            }

            Assert.Equal(new[] { 12.5, -3.25, 36, 90 }, new[] { odometry.X, odometry.Y, odometry.Speed, odometry.Heading });
        }

        [Fact]
        public void UnitStateEngineFollowsTheGpsFixesAndMeasuresTheDistanceDriven()
        {
            QualazoServices.Clear();
            QualazoServices.Register(new Mock<IProviderProvider> { DefaultValue = DefaultValue.Mock }.Object);
            try
            {
                var states = new List<UnitState>();
                using (var changed = new AutoResetEvent(false))
                using (var engine = new UnitStateEngine(null))
                {
                    engine.UnitStateChanged += (s, e) => { lock (states) states.Add(e.UnitState); changed.Set(); };
                    var start = new Point2D(-73.5, 45.5);
                    var east = new Point2D(-73.5 + 0.0005, 45.5);
                    engine.HandleGpsChanged(null, new GpsEventArgs(new GpsMeasure(DateTime.Now, start, new Heading(90), 30, 8, 0)));
                    Assert.True(changed.WaitOne(TimeSpan.FromSeconds(10)));
                    engine.HandleGpsChanged(null, new GpsEventArgs(new GpsMeasure(DateTime.Now, east, new Heading(90), 30, 8, 0)));
                    Assert.True(changed.WaitOne(TimeSpan.FromSeconds(10)));

                    Assert.Equal(east, engine.UnitState.Position.Location);
                    Assert.True(engine.UnitState.IsMovingForward);
                    Assert.Equal(Conversion.Distance(start, east), engine.UnitState.ArcLengthDistance, 3);
                }
            }
            finally
            {
                QualazoServices.Clear();
            }
        }

        [Fact]
        public void UnitStateEngineStartsWithAGpsAndReportsItsUnitStateBeforeAnyFix()
        {
            QualazoServices.Clear();
            QualazoServices.Register(new Mock<IProviderProvider> { DefaultValue = DefaultValue.Mock }.Object);
            HardwareSettings.SettingNavEquipmentType = NavEquipmentType.GpsOnly;
            try
            {
                // Registering with the diagnostic manager reads the diagnostics of the new unit state.
                using (var engine = new UnitStateEngine(null))
                {
                    DiagnosticManager.This.Remove(engine);
                    Assert.Contains(engine.Diagnostics, d => d != null && d.Category == Lantedor.QualaZo.Resource.Strings.Language.STE_PATROLLER_DIAGNOSTICS_UNIT_STATE);
                }
            }
            finally
            {
                QualazoServices.Clear();
            }
        }

        [Fact]
        public void PlateEventAccumulatorRaisesTheBestPlateOfAPlateReader()
        {
            // No unit answers on this port: the proxy is still built and its callback relays plates.
            using (var accumulator = new PlateEventAccumulator())
            using (var raised = new ManualResetEventSlim())
            {
                accumulator.Initialize(ApplicationType.ALPRPlugin);
                PlateReaderServiceLicensePlate plate = null;
                accumulator.LicensePlateChanged += (s, e) => { plate = e.BestPlate; raised.Set(); };
                var proxy = (PlateReaderProxy)accumulator.AddPlateReader("127.0.0.1:9");
                var callbackField = typeof(PlateReaderProxy).GetField("m_plateReaderCallback", BindingFlags.NonPublic | BindingFlags.Instance);
                PlateReaderCallback callback = null;
                SpinWait.SpinUntil(() => (callback = (PlateReaderCallback)callbackField.GetValue(proxy)) != null, TimeSpan.FromSeconds(10));

                var read = new PlateReaderServiceLicensePlate { LprRead = "ABC123" };
                callback.OnBestPlateChanged(read);

                Assert.True(raised.Wait(TimeSpan.FromSeconds(10)));
                Assert.Same(read, plate);
            }
        }

        [Fact]
        public void ReadFuserManagerFusesTheReadsOfOneVehicleFromTwoCamerasOfASide()
        {
            var unit = new ConnectionSettings("127.0.0.1")
            {
                SettingCamerasOrientation = new[]
                {
                    new OrientationPerCameraSettings("Left front", CameraOrientationType.LeftZero),
                    new OrientationPerCameraSettings("Left rear", CameraOrientationType.LeftOne),
                }
            };
            var output = new List<CameraRead>();
            using (var fused = new ManualResetEventSlim())
            using (var manager = new ReadFuserManager<CameraRead>(new[] { unit }, TimeSpan.FromMilliseconds(200),
                       group => new MultiCameraReadFuserAdapter<CameraRead>(null), MessageManager.This, new SystemStopwatch()))
            {
                manager.FusedReadOutput += (s, e) => { lock (output) output.Add(e.Read); fused.Set(); };
                var front = new CameraRead("ABC123", 0.6f);
                var rear = new CameraRead("ABC128", 0.9f);
                manager.AddRead(front, CameraOrientationType.LeftZero);
                manager.AddRead(rear, CameraOrientationType.LeftOne);

                Assert.True(fused.Wait(TimeSpan.FromSeconds(10)));
                Thread.Sleep(500);
                Assert.Equal(new[] { rear }, output);
            }
        }

        [Fact]
        public void SerialNavBoxModuleKeepsTheDistanceAndPositionOfEachReply()
        {
            // A lost reply leaves two distance replies, or two inertial replies, in a row.
            var odometries = new List<Odometry>();
            using (var updated = new CountdownEvent(2))
            {
                var port = new Mock<ISerialPort>();
                port.Setup(p => p.IsOpen).Returns(true);
                port.Setup(p => p.ReadExisting()).Returns(
                    ">R_GET_DISTANCE,100<>R_GET_DISTANCE,150<>R_GET_INERTIAL_POSITION,1,2,0,0<>R_GET_INERTIAL_POSITION,5,6,0,0<");
                using (var module = new SerialNavBoxModule(port.Object, new SerialNavBoxSettings()))
                {
                    module.OdometryUpdated += (s, e) => { lock (odometries) odometries.Add(e.Odometry); updated.Signal(); };
                    port.Raise(p => p.DataReceived += null, EventArgs.Empty);

                    Assert.True(updated.Wait(TimeSpan.FromSeconds(10)));
                }
            }

            Assert.Equal(150, odometries[0].ArcLength);
            Assert.Equal(new[] { 5.0, 6.0 }, new[] { odometries[1].X, odometries[1].Y });
        }

        [Fact]
        public void SerialNavBoxModuleHandlesTheRepliesThatFollowAGarbledOne()
        {
            // The first reply's distance can't be read; the stop time after it still is.
            using (var stopTime = new ManualResetEventSlim())
            {
                var port = new Mock<ISerialPort>();
                port.Setup(p => p.IsOpen).Returns(true);
                port.Setup(p => p.ReadExisting()).Returns(">R_GET_DISTANCE,1O0<>R_GET_STOP_TIME,3<");
                using (var module = new SerialNavBoxModule(port.Object, new SerialNavBoxSettings()))
                {
                    module.ParameterRefreshed += (types, changed) => stopTime.Set();
                    port.Raise(p => p.DataReceived += null, EventArgs.Empty);

                    Assert.True(stopTime.Wait(TimeSpan.FromSeconds(10)));
                    Assert.Equal(3m, module.StopTime);
                }
            }
        }

        [Fact]
        public void NavBoxDataOfUnreadableRepliesKeepsEachItsOwnRawData()
        {
            var first = NavBoxData.Parse("12:00:00.00;-73.6", "v1");
            var second = NavBoxData.Parse("12:00:01.00;-73.7", "v1");

            Assert.True(first.IsDefault);
            Assert.Equal("12:00:00.00;-73.6", first.RawData);
            Assert.Equal("12:00:01.00;-73.7", second.RawData);
        }

        private sealed class PollingNavBoxModule : IPNavBoxModule
        {
            public PollingNavBoxModule(INavBoxClient client)
                : base(new IPNavBoxSettings(), new ConnectionSettings[0], MessageManager.This)
            {
                NavClient = client;
            }
        }

        [Fact]
        public void IpNavBoxModuleDisposesItsClientOnlyAfterThePollInProgress()
        {
            var calls = 0;
            var polls = 0;
            bool? disposedDuringPoll = null;
            using (var polling = new ManualResetEventSlim())
            {
                var client = new Mock<INavBoxClient>();
                client.Setup(c => c.Dispose()).Callback(() => disposedDuringPoll = Volatile.Read(ref polls) != 0);
                client.Setup(c => c.GetNavBoxData(It.IsAny<int>())).Returns(() =>
                {
                    // The first three calls test the communication; the next ones are the polls.
                    if (Interlocked.Increment(ref calls) > 3)
                    {
                        Interlocked.Increment(ref polls);
                        polling.Set();
                        Thread.Sleep(500);
                        Interlocked.Decrement(ref polls);
                    }
                    return new NavBoxData();
                });

                var module = new PollingNavBoxModule(client.Object);
                module.Initialize();
                Assert.True(polling.Wait(TimeSpan.FromSeconds(10)));
                module.Dispose();

                Assert.False(disposedDuringPoll);
            }
        }

        [Fact]
        public void GnssNavigationProviderDisposedNearMidnightDoesNotStartReceiving()
        {
            // Started 0.2 s before the reception held back around midnight UTC may start.
            var clock = new Mock<IDateTimeProvider>();
            clock.Setup(c => c.GetUtcNowDateTime()).Returns(new DateTime(2024, 3, 5, 0, 1, 59, 800, DateTimeKind.Utc));
            var listener = new Mock<IUdpClientListener>();

            var provider = new GnssNavigationProvider(listener.Object, MessageManager.This, clock.Object, null);
            provider.Initialize();
            provider.Dispose();
            Thread.Sleep(1000);

            listener.Verify(l => l.BeginReceive(), Times.Never);
        }

        [Fact]
        public void RealSerialPortWatchdogTickAfterDisposeDoesNotThrow()
        {
            // A tick already queued on the thread pool runs after Dispose disposed the timer.
            var port = new RealSerialPort();
            port.Dispose();
            typeof(RealSerialPort).GetMethod("OnTimerTick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(port, new object[] { null });
        }
    }
}
