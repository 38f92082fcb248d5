using System;
using System.Linq;
using System.Text;
using Lantedor.QualaZo.Common.Net;
using Lantedor.QualaZo.Common.Text;
using Xunit;

namespace Lantedor.QualaZo.Common.Tests
{
    public class NetAndTextTests
    {
        [Fact]
        public void DiscoveryReplyIsParsedAndForeignReplyIgnored()
        {
            var id = Guid.NewGuid();
            var reply = "AVUnitResp\nFW:2.1\nSW:5.4.3\nN:UNIT-7\nNVIP:127.0.0.1\nP:4545\nID:" + id +
                        "\nS:SN123\nLPR:Left|Right\nCON:Ctx1\nTIR:Tire1|Tire2\n";

            var response = DiscoveryResponse.Parse(Encoding.ASCII.GetBytes(reply));

            Assert.Equal("2.1", response.FirmwareVersion);
            Assert.Equal("5.4.3", response.SoftwareVersion);
            Assert.Equal("UNIT-7", response.MachineName);
            Assert.Equal("127.0.0.1", response.NavBoxIpAddress);
            Assert.Equal(4545, response.ControlPort);
            Assert.Equal(id, response.InstanceId);
            Assert.Equal(new[] { "Left", "Right" }, response.LprCameraNames.ToArray());
            Assert.Equal(new[] { "Tire1", "Tire2" }, response.TireCameraNames.ToArray());
            Assert.Null(DiscoveryResponse.Parse(Encoding.ASCII.GetBytes("OtherResp\nFW:1")));
            Assert.Null(DiscoveryResponse.Parse(Encoding.ASCII.GetBytes("AVUnitResp\nP:not-a-port")));
        }

        [Fact]
        public void PlateMaskingHidesLettersAndDigitsOnly()
        {
            Assert.Equal("***-*** **", Text.Obfuscation.ObfuscateAlphanumericCharacters("ABC-123 QC"));
            Assert.Equal("***", Text.Obfuscation.ObfuscateString("A 1"));
            Assert.Null(Text.Obfuscation.ObfuscateAlphanumericCharacters(null));
        }
    }
}
