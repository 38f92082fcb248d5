// The NavigationDiagnostics program's jobs that run without WPF: the communication service and the
// view models, joined in a Unity container as the Bootstrapper joins them, against the
// navigation-unit replacement (stubs/NavigationUnit) serving the route table made for the run.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Practices.Unity;
using NavigationDiagnostics.Infrastructure;
using NavigationDiagnostics.Infrastructure.Events;
using NavigationDiagnostics.Models;
using NavigationDiagnostics.TelemetryLogger;
using NavigationDiagnostics.ViewModels;
using NavigationUnit;
using Prism.Events;
using Xunit;

namespace NavigationDiagnostics.Tests
{
    public class NavigationDiagnosticsTests : IDisposable
    {
        private readonly NavigationUnitServer m_unit;
        private readonly IUnityContainer m_container = new UnityContainer();
        private readonly NavigationCommService m_service;
        private readonly IEventAggregator m_events;

        public NavigationDiagnosticsTests()
        {
            m_unit = new NavigationUnitServer(FreePort(), NavigationUnitServer.LoadRoutes(
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "navigation-unit.txt")));

            // The registrations of UnityBootstrapper and Bootstrapper.ConfigureContainer.
            m_container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<HttpTransactionLogger>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<INavigationCommService, NavigationCommService>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<ITelemetryLoggerFactory, TelemetryLoggerFactory>(new ContainerControlledLifetimeManager());

            m_events = m_container.Resolve<IEventAggregator>();
            m_service = (NavigationCommService)m_container.Resolve<INavigationCommService>();
            m_service.UnitIpAddress = IPAddress.Loopback;
            m_service.UnitTcpPort = m_unit.Port;
            m_service.PollingPeriodMs = 50;
        }

        public void Dispose()
        {
            m_service.Stop();
            m_unit.Dispose();
        }

        [Fact]
        public void Connect_command_connects_and_the_state_and_board_type_reach_the_screens_on_its_thread()
        {
            SynchronizationContext.SetSynchronizationContext(new UiThreadContext());
            m_service.UnitIpAddress = null;
            var units = m_container.Resolve<DiscoveredUnitsViewModel>();
            var gps = m_container.Resolve<GpsViewModel>();
            var states = new List<bool>();
            var boards = new List<BoardTypeId>();
            var threads = new HashSet<int>();
            IPAddress connectedTo = null;
            m_events.GetEvent<ConnectEvent>().Subscribe(a => connectedTo = a);
            m_events.GetEvent<ConnectionStateChangeEvent>().Subscribe(s => { states.Add(s); threads.Add(Thread.CurrentThread.ManagedThreadId); });
            m_events.GetEvent<BoardTypeChangedEvent>().Subscribe(b => { boards.Add(b); threads.Add(Thread.CurrentThread.ManagedThreadId); });

            units.ConnectToAddress = "127.0.0.1";
            // The command's last step closes the connect flyout of the main window, which needs WPF.
            Record.Exception(() => units.ConnectCommand.Execute(null));

            Assert.Equal(IPAddress.Loopback, connectedTo);
            Assert.True(WaitFor(() => gps.NavVersion.FirmwareVersion == "3.0.15" && boards.Count > 0));
            Assert.True(m_service.IsConnected);
            Assert.True(Assert.Single(states));
            Assert.Equal(BoardTypeId.SharpZ3_ADR, Assert.Single(boards));
            Assert.Equal(Thread.CurrentThread.ManagedThreadId, Assert.Single(threads));
            Assert.True(WaitFor(() => gps.GpsVersion.AdrVersion == "ADR 4.31"));
        }

        [Fact]
        public void A_registered_model_is_polled_and_its_view_model_told()
        {
            var can = m_container.Resolve<CanObd2DiagnosticsViewModel>();
            int changes = 0;
            can.PropertyChanged += (s, e) => { if (e.PropertyName == "CanObd2Diagnostics") Interlocked.Increment(ref changes); };
            List<INavigationField> published = null;
            m_events.GetEvent<NavigationDataUpdatedEvent>().Subscribe(fields => published = fields as List<INavigationField>);

            m_service.Start();

            Assert.True(WaitFor(() => changes > 0 && published != null));
            Assert.Contains(can.CanObd2Diagnostics, published);
            Assert.Equal(250, can.CanObd2Diagnostics.CanObd2TotalRxMsgCount);
            Assert.Equal(41, can.CanObd2Diagnostics.GpsSpeedKph);
        }

        [Fact]
        public void Settings_written_to_the_unit_are_read_back()
        {
            var leverArm = new LeverArmAntennaModel();
            var vehicle = new VehicleTypeModel();
            leverArm.XyzToSet.Update("15;-25;160");
            vehicle.VehicleTypeToSet = VehicleTypeModel.VehicleType.Scooter;

            Assert.True(m_service.Set(leverArm));
            Assert.True(m_service.Set(vehicle));
            m_service.Get(leverArm);
            m_service.Get(vehicle);

            Assert.Equal("15;-25;160", m_unit["v1/setup/gps/lever-arm-antenna"]);
            Assert.Equal("15;-25;160", leverArm.CurrentXyz.ToString());
            Assert.Equal(VehicleTypeModel.VehicleType.Scooter, vehicle.CurrentVehicleType);
        }

        [Fact]
        public void Health_values_become_indicator_states_for_the_detected_board()
        {
            // VBAT above its limit, an unreadable CMP_DAC; the rest as in the table.
            m_unit["v1/diagnostic/monitor"] = "17.5;3.30;12.0;-12.0;x;1.6;2.5;0.5;2.1;41.5;45.0";
            var health = m_container.Resolve<HealthMonitorViewModel>();

            m_service.Start();

            Assert.True(WaitFor(() => health.StatusValues.Count == 11 && !double.IsNaN(health.StatusValues[1].Value)));
            var vbat = health.StatusValues[0];
            Assert.Equal("VBAT", vbat.Name);
            Assert.Equal(IndicatorState.Error, vbat.State);
            Assert.Equal(IndicatorState.Good, health.StatusValues[1].State);
            Assert.Equal(IndicatorState.Unavailable, health.StatusValues[4].State);
            Assert.True(WaitFor(() => health.BlobEvents.Count == 2));
            Assert.Equal(BlobEventSeverity.EVT_LVL_ERROR, health.BlobEvents[0].severity);
        }

        [Fact]
        public void A_recording_writes_the_http_log_and_the_telemetry_log()
        {
            SynchronizationContext.SetSynchronizationContext(new UiThreadContext());
            string folder = Path.Combine(Path.GetTempPath(), "navdiag-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var httpLogger = m_container.Resolve<HttpTransactionLogger>();
            httpLogger.FileNameFormat = Path.Combine(folder, "{0}_http_log.txt");
            var gps = m_container.Resolve<GpsViewModel>();
            int updates = 0;
            m_events.GetEvent<NavigationDataUpdatedEvent>().Subscribe(f => Interlocked.Increment(ref updates));

            httpLogger.LoggingEnabled = true;
            string httpLog = httpLogger.LogFileName;
            ITelemetryLoggerService telemetry = m_container.Resolve<ITelemetryLoggerFactory>()
                .Create(httpLog.Replace("_http_log", "_telemetry_log"));
            telemetry.Start();
            m_service.Start();
            Assert.True(WaitFor(() => updates >= 2));
            telemetry.Stop();
            httpLogger.LoggingEnabled = false;

            string[] http = File.ReadAllLines(httpLog);
            Assert.Equal("timestamp,method,URL,status_code,response", http[0]);
            Assert.Contains(http, l => l.Contains(",GET,http://127.0.0.1:" + m_unit.Port + "/v1/diagnostic/gps/stats,OK,\"4;13;9;"));
            string[] telemetryLines = ReadUnshared(telemetry.LogFilePath);
            Assert.Matches(@"^\d+:$", telemetryLines[0]);
            Assert.Equal(gps.GpsDiagnostics.GetAggregateData(), telemetryLines[1]);
        }

        [Fact]
        public void Failed_requests_give_connection_errors_and_a_lost_unit_disconnects()
        {
            var errors = 0;
            var states = new List<bool>();
            var boards = new List<BoardTypeId>();
            m_events.GetEvent<ConnectionErrorEvent>().Subscribe(n => Interlocked.Add(ref errors, n));
            m_events.GetEvent<ConnectionStateChangeEvent>().Subscribe(s => { lock (states) states.Add(s); });
            m_events.GetEvent<BoardTypeChangedEvent>().Subscribe(b => { lock (boards) boards.Add(b); });
            m_container.Resolve<GpsViewModel>();
            m_service.Start();
            Assert.True(WaitFor(() => m_service.IsConnected));

            m_unit["v1/diagnostic/gps/stats"] = "!500";

            Assert.True(WaitFor(() => !m_service.IsConnected));
            Assert.True(errors >= m_service.FailedPollsBeforeDisconnect);
            // The unit still answers its version, so the service may connect again right after.
            lock (states) Assert.Equal(new[] { true, false }, states.Take(2).ToArray());
            lock (boards) Assert.Equal(BoardTypeId.NotDetected, boards[1]);
        }

        [Fact]
        public void Unit_answers_503_and_501_reach_their_handlers()
        {
            int unavailable = 0;
            m_events.GetEvent<NavServiceUnavailableEvent>().Subscribe(b => Interlocked.Increment(ref unavailable));
            m_unit["v1/version"] = "!503";

            m_service.Start();
            Assert.True(WaitFor(() => unavailable > 0));
            Thread.Sleep(300);
            Assert.Equal(1, unavailable);

            // The unit has no UDP stream: UdpStreamingClient tells "not supported" from the 501.
            var e = Assert.Throws<WebException>(() => m_service.ExecuteQuery(
                "http://127.0.0.1:" + m_unit.Port + "/v1/diagnostic/ubx-stream?dst-port=1", "POST"));
            Assert.Equal(HttpStatusCode.NotImplemented, ((HttpWebResponse)e.Response).StatusCode);
        }

        [Fact]
        public void Disconnect_deletes_the_udp_stream_and_the_client_goes_idle()
        {
            var unit = new StreamingUnit();
            var client = new UdpStreamingClient(unit) { Uri = "/v1/diagnostic/ubx-stream", LocalAddress = IPAddress.Loopback };
            client.Connect();
            Assert.True(WaitFor(client.IsConnected));

            client.Disconnect();

            Assert.True(WaitFor(() => client.IsUriSupported() == null));
            Assert.Equal("DELETE http://127.0.0.1:80/v1/diagnostic/ubx-stream?sid=7&token=ab", unit.Requests.Last());
        }

        [Fact]
        public void A_fair_jamming_state_and_a_spoofing_warning_are_logged_apart()
        {
            var gps = new GpsDiagnosticsModel();
            gps.Parse("4;13;9;40;60;12;2;2;1;1;0;3;0".Split(';'));
            Assert.StartsWith("4, 13, 40, 60, 12, Fair, Warning, ", gps.GetAggregateData());
        }

        [Fact]
        public void An_uptime_gaining_a_digit_is_no_reset()
        {
            var gps = new GpsDiagnosticsModel();
            gps.Parse("4;13;9;40;60;12;2;2;1;1;0;3;0;0;FFFFF".Split(';'));
            gps.Parse("4;13;9;40;60;12;2;2;1;1;0;3;0;0;100000".Split(';'));
            Assert.Equal(0, gps.UptimeCounterResetCount);

            gps.Parse("4;13;9;40;60;12;2;2;1;1;0;3;0;0;F4240".Split(';'));
            Assert.Equal(1, gps.UptimeCounterResetCount);
        }

        [Fact]
        public void A_throwing_packet_handler_frees_the_udp_port()
        {
            int port = FreeUdpPort();
            var client = new UdpStreamingClient(new StreamingUnit()) { Uri = "/v1/diagnostic/ubx-stream", LocalAddress = IPAddress.Loopback, LocalUdpPort = port };
            client.UdpPacketReceived += (s, p) => { throw new InvalidOperationException(); };
            client.Connect();
            Assert.True(WaitFor(client.IsConnected));

            using (var sender = new UdpClient())
                sender.Send(new byte[1], 1, new IPEndPoint(IPAddress.Loopback, port));

            // The port is free again, so a later session can bind it.
            Assert.True(WaitFor(() => FreeUdpPort(port) == port));
            client.Disconnect();
        }

        private static string[] ReadUnshared(string path)
        {
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None))
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
        }

        private static bool WaitFor(Func<bool> condition)
        {
            var ui = SynchronizationContext.Current as UiThreadContext;
            DateTime end = DateTime.UtcNow.AddSeconds(10);
            while (DateTime.UtcNow < end)
            {
                if (condition())
                    return true;
                if (ui != null)
                    ui.RunPosted(20);
                else
                    Thread.Sleep(20);
            }
            return condition();
        }

        /// <summary>
        /// The test thread as the program's UI thread: what is posted to it runs while WaitFor waits.
        /// </summary>
        private sealed class UiThreadContext : SynchronizationContext
        {
            private readonly BlockingCollection<Action> m_posted = new BlockingCollection<Action>();

            public override void Post(SendOrPostCallback d, object state) => m_posted.Add(() => d(state));

            public void RunPosted(int timeoutMs)
            {
                Action action;
                if (m_posted.TryTake(out action, timeoutMs))
                    action();
            }
        }

        /// <summary>
        /// A unit whose UDP stream service grants every request with the same sid and token.
        /// </summary>
        private sealed class StreamingUnit : INavigationCommService
        {
            public readonly List<string> Requests = new List<string>();
            public IPAddress LocalAddress { get; set; }
            public IPAddress UnitIpAddress { get; set; } = IPAddress.Loopback;
            public int UnitTcpPort { get; set; } = 80;
            public bool IsConnected => true;

            public string[] ExecuteQuery(string url, string method)
            {
                lock (Requests)
                    Requests.Add(method + " " + url);
                return new[] { "sid:7", "token:ab" };
            }

            public void Get(INavigationField navigationField) { }
            public bool Set(IWritableNavigationField diagnostics) => true;
            public void Refresh(bool connected) { }
            public void Register(INavigationField navigationField) { }
            public void Unregister(INavigationField navigationField) { }
            public void Start() { }
            public void Stop() { }
        }

        private static int FreeUdpPort(int port = 0)
        {
            try
            {
                using (var socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, port)))
                    return ((IPEndPoint)socket.Client.LocalEndPoint).Port;
            }
            catch (SocketException)
            {
                return -1;
            }
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
