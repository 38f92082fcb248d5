// Stand-in for Lantedor.Sharp.Hal.UdpCommLite (the maker's UDP discovery client for navigation
// units): the unit's discovery protocol is not available, so a discovery ends after the active time
// with no unit found, and no host name is known for a unit.
using System.Collections.Generic;
using System.Net;
using System.Threading;

namespace Lantedor.Sharp.Hal.UdpCommLite
{
    public delegate void DiscoverDoneHandler(object sender, IEnumerable<IPAddress> units);

    public class UdpCommLite
    {
        public IPEndPoint LocalEp { get; set; }

        /// <summary>
        /// How long a discovery listens for answers, in milliseconds.
        /// </summary>
        public int DiscoveryActiveTime { get; set; }

        /// <summary>
        /// Raised once per discovery with the local interface first, then each unit that answered.
        /// </summary>
        public event DiscoverDoneHandler DiscoverDone;

        public void BeginDiscover()
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                Thread.Sleep(DiscoveryActiveTime);
                DiscoverDone?.Invoke(this, new List<IPAddress> { LocalEp.Address });
            });
        }

        public string GetSbcHostnameForNavIp(IPAddress navIp)
        {
            return string.Empty;
        }
    }
}
