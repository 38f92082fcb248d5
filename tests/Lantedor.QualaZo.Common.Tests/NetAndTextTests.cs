using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Net;
using Lantedor.QualaZo.Common.Networking;
using Lantedor.QualaZo.Common.Text;
using Lantedor.QualaZo.Common.Text.RegularExpressions;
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

        [Fact]
        public void TextChecksAcceptValidValuesAndRefuseOthers()
        {
            Assert.True(RegexExtension.IsValidExpression(RegexType.LowerCaseAlphaPattern, "abc"));
            Assert.False(RegexExtension.IsValidExpression(RegexType.LowerCaseAlphaPattern, "aBc"));
            Assert.True(RegexExtension.IsValidExpression(RegexType.FilePath, @"C:\Data\hotlist.csv"));
            Assert.False(RegexExtension.IsValidExpression(RegexType.FilePath, @"C:\Data\hotlist"));
            Assert.True(RegexExtension.IsValidExpression(RegexType.TimeFormat, "13:15:25"));
            Assert.False(RegexExtension.IsValidExpression(RegexType.TimeFormat, "|3:15:25"));

            // An hour or minute that is not a number is no time: null, as a bad colon count gives.
            Assert.Equal(new[] { 7, 5 }, Time.GetHourMinute("07:05"));
            Assert.Null(Time.GetHourMinute("ab:10"));
            Assert.Null(Time.GetHourMinute("10:"));
        }

        [Fact]
        public void ListenerOnAPortItCannotBindReportsTheBindFailure()
        {
            using (var taken = new UdpClient { ExclusiveAddressUse = true })
            {
                taken.Client.Bind(new IPEndPoint(IPAddress.Any, 0));
                var port = ((IPEndPoint)taken.Client.LocalEndPoint).Port;

                Assert.Throws<SocketException>(() => new UdpClientListener(port, MessageManager.This).BeginReceive());
            }
        }
    }
}
