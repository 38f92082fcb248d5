using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.QualaZo.Common.Threading;
using Lantedor.QualaZo.SecurityCenterProxy;
using Xunit;
using Server52 = Lantedor.QualaZo.Common.Services.GeneratedProxy52;

namespace Configuration.Tests
{
    public class SecurityCenterProxyTests
    {
        /// <summary>The Gateway's patroller connect, as a 5.2 LPM service answers it.</summary>
        [ServiceContract(Namespace = "http://lantedor.com/", Name = "ILpmService")]
        public interface IGateway
        {
            [OperationContract(Action = "http://lantedor.com/ILpmService/PatrollerConnect", ReplyAction = "http://lantedor.com/ILpmService/PatrollerConnectResponse")]
            Server52.PatrollerConnectResponse PatrollerConnect(Server52.PatrollerConnectRequest request);
        }

        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
        private sealed class Gateway : IGateway
        {
            public string Connected { get; private set; }

            public Server52.PatrollerConnectResponse PatrollerConnect(Server52.PatrollerConnectRequest request)
            {
                Connected = request.PatrollerInfo.PatrollerName;
                return new Server52.PatrollerConnectResponse(new Server52.ConnectionResult { IsSuccessful = true });
            }
        }

        private sealed class Reloader : PatrollerSecurityCenterClient
        {
            public Reloader() : base(null, new PatrollerInfo(), new SecurityCenterProxy(false, OffloadType.None)) { }

            public void Reload() { LoadPersisted(); }
        }

        // A file without the '$' separator in the live folder is skipped; the hit beside it is
        // still queued for sending.
        [Fact]
        public void PersistedHitsReloadPastAStrayFile()
        {
            var folder = PatrollerSecurityCenterClient.SettingHitPathFolder;
            var hitId = Guid.NewGuid();
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "desktop.ini"), "");
            File.WriteAllText(Path.Combine(folder, DateTime.UtcNow.Ticks + "$" + hitId), "");
            var queued = new List<Guid>();
            try
            {
                using (var client = new Reloader())
                {
                    client.Initialize(new AsyncProcess(10, o => { lock (queued) queued.Add(((HitEvent)o).HitId); }), null);
                    client.Reload();
                    SpinWait.SpinUntil(() => { lock (queued) return queued.Count > 0; }, 5000);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
            Assert.Equal(new[] { hitId }, queued);
        }

        // With the configured Gateway down, each failed connect rebuilds the channel to the next
        // server of the failover list (the Gateway kept first), until a failover server answers.
        [Fact]
        public void RebuiltChannelsGoRoundTheFailoverServers()
        {
            var ipAddress = SecurityCenterProxy.SettingIPAddress;
            var wcfPort = SecurityCenterProxy.SettingWcfPort;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            SecurityCenterProxy.SettingWcfPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // Nothing listens on 127.0.0.2: the Gateway is down; the failover server is 127.0.0.1.
            SecurityCenterProxy.SettingIPAddress = "127.0.0.2";
            var gateway = new Gateway();
            var host = new ServiceHost(gateway);
            host.AddServiceEndpoint(typeof(IGateway), new CustomBinding(new BinaryMessageEncodingBindingElement(), new HttpTransportBindingElement { HostNameComparisonMode = HostNameComparisonMode.Exact }),
                "http://127.0.0.1:" + SecurityCenterProxy.SettingWcfPort + "/LpmService");
            host.Open();
            try
            {
                using (var client = new PatrollerSecurityCenterClient(null, new PatrollerInfo(), new SecurityCenterProxy(false, OffloadType.None)))
                {
                    client.SetFailoverServers(new[] { "", "127.0.0.1" });
                    var attempts = 0;
                    while (!client.IsConnected && attempts < 4)
                    {
                        client.AsyncProcessCallbackWithoutLoadingPersistence(new PatrollerInfo { PatrollerName = "Unit 7" });
                        attempts++;
                    }

                    Assert.True(client.IsConnected);
                    Assert.Equal("Unit 7", gateway.Connected);
                    Assert.Equal(3, attempts);
                }
            }
            finally
            {
                host.Close();
                SecurityCenterProxy.SettingIPAddress = ipAddress;
                SecurityCenterProxy.SettingWcfPort = wcfPort;
            }
        }
    }
}
