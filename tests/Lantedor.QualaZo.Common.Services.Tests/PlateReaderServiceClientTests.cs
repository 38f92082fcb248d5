using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF;
using Xunit;

namespace Lantedor.QualaZo.Common.Services.Tests
{
    public class PlateReaderServiceClientTests
    {
        private class Callback : PlateReaderServiceCallback
        {
            public PlateReaderServiceLicensePlate Plate { get; private set; }
            public ManualResetEventSlim Received { get; } = new ManualResetEventSlim();
            public void OnBestPlateChanged(PlateReaderServiceLicensePlate plate) { Plate = plate; Received.Set(); }
            public void OnNavigationStateChanged(bool state) { }
            public void KeepAlive() { }
            public void OnNewTireImageReceived(A plate) { }
            public bool IsTireImageNeeded(DateTime imageTime) { return false; }
        }

        /// <summary>The reader's side of the session: one call, answered after a plate is sent back.</summary>
        [ServiceContract(Namespace = "http://platereader.example/Patroller201309", Name = "PlateReaderService", CallbackContract = typeof(PlateReaderServiceCallback), SessionMode = SessionMode.Required)]
        public interface IReader
        {
            [OperationContract(Action = "http://platereader.example/Patroller201309/PlateReaderService/GetSerialNumber", ReplyAction = "http://platereader.example/Patroller201309/PlateReaderService/GetSerialNumberResponse")]
            string GetSerialNumber();
        }

        private sealed class Reader : IReader
        {
            public string GetSerialNumber()
            {
                OperationContext.Current.GetCallbackChannel<PlateReaderServiceCallback>().OnBestPlateChanged(new PlateReaderServiceLicensePlate { LprRead = "ABC123" });
                return "SN-42";
            }
        }

        /// <summary>
        /// The duplex client opens a session to a reader on this machine: the call's answer comes
        /// back, and so does the plate the reader sends on the callback.
        /// </summary>
        [Fact]
        public void Calls_GoThroughTheDuplexChannelToTheReader()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var address = "net.tcp://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/PlateReaderService";
            probe.Stop();
            var host = new ServiceHost(typeof(Reader));
            host.AddServiceEndpoint(typeof(IReader), new NetTcpBinding(SecurityMode.None), address);
            host.Open();
            var callback = new Callback();
            var client = new PlateReaderServiceClient(new InstanceContext(callback), new NetTcpBinding(SecurityMode.None) { SendTimeout = TimeSpan.FromSeconds(10) }, new EndpointAddress(address));
            try
            {
                Assert.Equal("SN-42", client.GetSerialNumber());
                Assert.True(callback.Received.Wait(TimeSpan.FromSeconds(10)));
                Assert.Equal("ABC123", callback.Plate.LprRead);
            }
            finally
            {
                // Mono's duplex session does not close gracefully: both ends are aborted.
                client.Abort();
                host.Abort();
            }
        }
    }
}
