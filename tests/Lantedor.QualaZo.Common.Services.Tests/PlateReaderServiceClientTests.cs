using System;
using System.ServiceModel;
using Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF;
using Xunit;

namespace Lantedor.QualaZo.Common.Services.Tests
{
    public class PlateReaderServiceClientTests
    {
        private class Callback : PlateReaderServiceCallback
        {
            public void OnBestPlateChanged(PlateReaderServiceLicensePlate plate) { }
            public void OnNavigationStateChanged(bool state) { }
            public void KeepAlive() { }
            public void OnNewTireImageReceived(A plate) { }
            public bool IsTireImageNeeded(DateTime imageTime) { return false; }
        }

        /// <summary>
        /// No plate reader runs here: the duplex client, with its callback, opens a session to
        /// the reader's port on this machine and finds nobody listening.
        /// </summary>
        [Fact]
        public void Calls_GoThroughTheDuplexChannelToTheReader()
        {
            var client = new PlateReaderServiceClient(new InstanceContext(new Callback()), new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://127.0.0.1:9/PlateReaderService"));

            // .NET reports the refused connection as a CommunicationException, Mono as the socket's.
            var error = Record.Exception(() => client.GetSerialNumber());
            Assert.True(error is CommunicationException || error is System.Net.Sockets.SocketException, error?.ToString());
        }
    }
}
