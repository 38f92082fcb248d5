using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Xunit;
using Server52 = Lantedor.QualaZo.Common.Services.GeneratedProxy52;

namespace Lantedor.QualaZo.Common.Services.Tests
{
    public class LpmServiceClientTests
    {
        /// <summary>The one operation of the 5.2 LPM service that the server here answers.</summary>
        [ServiceContract(Namespace = "http://lantedor.com/", Name = "ILpmService")]
        public interface ILpmServer52
        {
            [OperationContract(Action = "http://lantedor.com/ILpmService/ProcessPatrollerPosition", ReplyAction = "http://lantedor.com/ILpmService/ProcessPatrollerPositionResponse")]
            Server52.ProcessPatrollerPositionResponse ProcessPatrollerPosition(Server52.ProcessPatrollerPositionRequest request);
        }

        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
        private sealed class LpmServer52 : ILpmServer52
        {
            public Server52.ProcessPatrollerPositionRequest Received { get; private set; }

            public Server52.ProcessPatrollerPositionResponse ProcessPatrollerPosition(Server52.ProcessPatrollerPositionRequest request)
            {
                Received = request;
                return new Server52.ProcessPatrollerPositionResponse(Server52.FailureReason.DatabaseDown, false);
            }
        }

        /// <summary>
        /// The 6.x client turns the call into the 5.2 request, sends it on the 5.2 channel to a
        /// 5.2 server on this machine, and gives back the server's answer.
        /// </summary>
        [Fact]
        public void Calls_GoThroughThe52ChannelToTheServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/LpmService";
            probe.Stop();
            var server = new LpmServer52();
            var host = new ServiceHost(server);
            host.AddServiceEndpoint(typeof(ILpmServer52), new BasicHttpBinding(), address);
            host.Open();
            try
            {
                var client = new LpmServiceClient(new BasicHttpBinding(), new EndpointAddress(address));
                var position = new PositionData { PositionId = Guid.NewGuid(), X = -73.5, Y = 45.5, Speed = 30 };

                var reason = client.ProcessPatrollerPosition(new PatrollerInfo { PatrollerName = "Unit 7" }, position, out bool successful);

                Assert.Equal("Unit 7", server.Received.PatrollerInfo.PatrollerName);
                Assert.Equal(position.PositionId, server.Received.PositionData.PositionId);
                Assert.Equal(-73.5, server.Received.PositionData.X);
                Assert.Equal(45.5, server.Received.PositionData.Y);
                Assert.Equal(FailureReason.DatabaseDown, reason);
                Assert.False(successful);
            }
            finally
            {
                host.Close();
            }
        }

        /// <summary>
        /// Closing the 6.x client closes the 5.2 client that does its calls, so a call after
        /// Close is refused rather than sent.
        /// </summary>
        [Fact]
        public void Close_AlsoClosesThe52Client()
        {
            var client = new LpmServiceClient(new BasicHttpBinding(), new EndpointAddress("http://127.0.0.1:1/LpmService"));

            client.Close();

            Assert.ThrowsAny<ObjectDisposedException>(() => client.KeepAlivePatroller(Guid.NewGuid(), out bool _));
        }
    }
}
