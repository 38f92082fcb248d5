/*
 * Lists the IPv4 unicast addresses of the local network interfaces that are up.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace NavigationDiagnostics.Models
{
    public static class NetworkInterfacesLister
    {
        public static IEnumerable<IPAddress> AvailableNetworkInterfaces
        {
            get
            {
                var addresses = new List<IPAddress>();
                foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (networkInterface.OperationalStatus != OperationalStatus.Up)
                        continue;
                    foreach (UnicastIPAddressInformation address in networkInterface.GetIPProperties().UnicastAddresses)
                    {
                        if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                            addresses.Add(address.Address);
                    }
                }
                return addresses;
            }
        }
    }
}
