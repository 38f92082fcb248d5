// Stand-in for Monitoring.Common.Facades.Patroller (the maker's item monitors of the patroller):
// the network and power monitors report plain values read from the framework.
using System.Net.NetworkInformation;

namespace Monitoring.Common.Facades.Patroller
{
    public sealed class NetworkItemMonitor : IItemMonitor
    {
        public string Name => "Network";

        public string Read()
        {
            return NetworkInterface.GetIsNetworkAvailable() ? "available" : "not available";
        }

        public void Dispose()
        {
        }
    }

    public sealed class PowerItemMonitor : IItemMonitor
    {
        public string Name => "Power";

        public string Read()
        {
            return "unknown";
        }

        public void Dispose()
        {
        }
    }
}
