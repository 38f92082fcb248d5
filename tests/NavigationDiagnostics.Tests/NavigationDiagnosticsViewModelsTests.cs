// View-model jobs of the NavigationDiagnostics program that run without WPF, against the
// navigation-unit replacement (stubs/NavigationUnit).
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using NavigationDiagnostics.Infrastructure;
using NavigationDiagnostics.Infrastructure.Events;
using NavigationDiagnostics.Models;
using NavigationDiagnostics.ViewModels;
using NavigationUnit;
using Prism.Events;
using Xunit;

namespace NavigationDiagnostics.Tests
{
    public class NavigationDiagnosticsViewModelsTests
    {
        [Fact]
        public void A_reconnect_with_satellite_reporting_on_updates_the_satellites_once_per_poll()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            using (new NavigationUnitServer(port, new Dictionary<string, string> { { "v1/setup/gps/enable-navsat-msg", "1" } }))
            {
                var events = new EventAggregator();
                var service = new NavigationCommService(events, new HttpTransactionLogger(events)) { UnitIpAddress = IPAddress.Loopback, UnitTcpPort = port };
                var satellites = new SatellitesViewModel(events, service);
                int updates = 0;
                satellites.PropertyChanged += (s, e) => { if (e.PropertyName == "SatStatsNbSat") updates++; };

                events.GetEvent<ConnectionStateChangeEvent>().Publish(true);
                events.GetEvent<ConnectionStateChangeEvent>().Publish(true);
                events.GetEvent<NavigationDataUpdatedEvent>().Publish(new List<INavigationField>());

                Assert.True(satellites.EnableSatMsgUICmd);
                Assert.Equal(1, updates);
            }
        }
    }
}
