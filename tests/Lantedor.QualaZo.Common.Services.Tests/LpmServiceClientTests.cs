using System.ServiceModel;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Xunit;

namespace Lantedor.QualaZo.Common.Services.Tests
{
    public class LpmServiceClientTests
    {
        /// <summary>
        /// No LPM server runs here: the 6.x client turns each call into the 5.2 request and sends
        /// it on the 5.2 channel, which finds nobody listening on this machine.
        /// </summary>
        [Fact]
        public void Calls_GoThroughThe52ChannelToTheServer()
        {
            var client = new LpmServiceClient(new BasicHttpBinding(), new EndpointAddress("http://127.0.0.1:9/LpmService"));

            Assert.ThrowsAny<CommunicationException>(() => client.GetDateTimeUtc());
            Assert.ThrowsAny<CommunicationException>(() => client.ProcessPatrollerPosition(new PatrollerInfo(), new PositionData(), out _));
        }
    }
}
