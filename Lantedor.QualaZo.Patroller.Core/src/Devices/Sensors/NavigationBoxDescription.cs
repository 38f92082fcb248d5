/*
 * Pairs a discovered navigation board's IP address with the plate reader host that reported it
 * during discovery.
 */
using System.Net;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Sensors
{
    public class NavigationBoxDescription
    {
        public NavigationBoxDescription(IPAddress ip, string lprUnitName)
        {
            IpAddress = ip;
            LprUnitName = lprUnitName;
        }

        public IPAddress IpAddress { get; set; }

        public string LprUnitName { get; set; }
    }
}
