using System;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.SecurityCenterProxy;
using Xunit;

namespace Configuration.Tests
{
    public class SecurityCenterProxyTests
    {
        // Each rebuild of the channel after a failure moves to the next server of the list, the
        // configured Gateway kept first; a dropped channel refuses calls until it is rebuilt.
        [Fact]
        public void RebuiltChannelsGoRoundTheFailoverServers()
        {
            SecurityCenterProxy.SettingIPAddress = "gateway-a";
            using (var proxy = new SecurityCenterProxy(false, OffloadType.None))
            {
                Assert.Equal("http://gateway-a:" + SecurityCenterProxy.SettingWcfPort + "/LpmService", proxy.EndPointAddress);

                proxy.SetFailoverServers(new[] { "gateway-b", "", "gateway-c" });
                var servers = new string[4];
                for (int i = 0; i < servers.Length; i++)
                {
                    proxy.InitializeProxy(true);
                    servers[i] = proxy.IPAddress;
                }
                Assert.Equal(new[] { "GATEWAY-A", "GATEWAY-B", "GATEWAY-C", "GATEWAY-A" }, servers);

                proxy.DropConnection();
                var error = Assert.Throws<InvalidOperationException>(() => proxy.GetDateTimeUtc());
                Assert.Equal("GatewayProxy is not initialized.", error.Message);
            }
        }
    }
}
