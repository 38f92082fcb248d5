using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace Lantedor.QualaZo.Common.Net
{
    /// <summary>
    /// Provides basic network info.
    /// </summary>
    public class Network
    {
        #region Atributes

        /// <summary>
        /// Cached for the life of the process once an IPv4 address is found. An empty value means
        /// lookup has not succeeded yet, so it is retried on every call.
        /// </summary>
        private static string s_resolvedIpAddress = string.Empty;

        #endregion

        #region Methods

        /// <summary>
        /// Gets the host name.
        /// </summary>
        /// <returns></returns>
        public static string GetHostname()
        {
            return Dns.GetHostName();
        }

        /// <summary>
        /// Gets the IP address.
        /// </summary>
        /// <returns></returns>
        public static string GetIpAddress()
        {
            if (s_resolvedIpAddress == string.Empty)
            {
                // Only the first IPv4 address in DNS order is kept, which may not be the interface
                // a given peer can reach. A host with only IPv6 addresses yields an empty string.
                IPAddress[] ipAddressList = Dns.GetHostAddresses(Dns.GetHostName());

                foreach (IPAddress ipAddress in ipAddressList)
                {
                    if (ipAddress.AddressFamily == AddressFamily.InterNetwork)
                    {
                        s_resolvedIpAddress = ipAddress.ToString();
                        break;
                    }
                }
            }

            return s_resolvedIpAddress;
        }

        /// <summary>
        /// Gets the IP from host name.
        /// </summary>
        /// <param name="hostname">The host name.</param>
        /// <returns></returns>
        public static string GetIpFromHostname(string hostname)
        {
            // DNS failure throws from here rather than giving the empty-string result used below.
            IPAddress[] ipAddressList = Dns.GetHostAddresses(hostname);

            if (ipAddressList == null || ipAddressList.Length == 0)
            {
                return string.Empty;
            }

            foreach (IPAddress ipAddress in ipAddressList)
            {
                if (ipAddress.AddressFamily == AddressFamily.InterNetwork)
                {
                    // IPv6 results are skipped, so a name that resolves only to IPv6 returns an
                    // empty string.
                    return ipAddress.ToString();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the MAC address.
        /// </summary>
        /// <returns></returns>
        public static string GetMacAddress()
        {
            // Loopback and interfaces without a hardware address are skipped, so this gives the
            // address of the first other interface listed, or an empty string if there is none.
            NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

            foreach (NetworkInterface network in networkInterfaces)
            {
                byte[] pyhsicalAddres = network.GetPhysicalAddress().GetAddressBytes();

                if (network.NetworkInterfaceType == NetworkInterfaceType.Loopback || pyhsicalAddres.Length == 0)
                {
                    continue;
                }

                String macAddressString = "";

                // Bytes are written as two upper-case hex digits joined by dashes. For bytes 0A 1B
                // 2C the result is "0A-1B-2C".
                for (int i = 0; i < pyhsicalAddres.Length; i++)
                {
                    macAddressString += pyhsicalAddres[i].ToString("X2");

                    if (i != pyhsicalAddres.Length - 1)
                    {
                        macAddressString += "-";
                    }
                }

                return macAddressString;
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the MAC address.
        /// </summary>
        /// <param name="networkInterfaceType">Type of the network interface.</param>
        /// <returns></returns>
        public static string GetMacAddress(NetworkInterfaceType networkInterfaceType)
        {
            NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

            foreach (NetworkInterface networkInterface in networkInterfaces)
            {
                // Only the first interface of the given type is used, even if it has no hardware
                // address while a later one does.
                if (networkInterface.NetworkInterfaceType == networkInterfaceType)
                {
                    Byte[] addres = networkInterface.GetPhysicalAddress().GetAddressBytes();

                    String macAddressString = "";

                    for (int i = 0; i < addres.Length; i++)
                    {
                        macAddressString += addres[i].ToString("X2");

                        if (i != addres.Length - 1)
                        {
                            macAddressString += "-";
                        }
                    }

                    return macAddressString;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Get the main local ip addresses for this machine.
        /// </summary>
        public static List<string> GetMainLocalIpAddressList()
        {
            NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

            List<string> listIp = new List<string>();
            foreach (NetworkInterface iface in networkInterfaces)
            {
                IPInterfaceProperties properties = iface.GetIPProperties();
                foreach (UnicastIPAddressInformation unicastAddress in properties.UnicastAddresses)
                {
                    //Keep IPv4 addresses that are neither link-local nor loopback
                    if (unicastAddress.Address.AddressFamily == AddressFamily.InterNetwork && !unicastAddress.Address.ToString().StartsWith("169.254.") && !IPAddress.IsLoopback(unicastAddress.Address))
                    {
                        listIp.Add(unicastAddress.Address.ToString());
                    }
                }
            }

            // Several addresses can come from one interface, and the list is empty when no
            // interface has a routable IPv4 address.
            return listIp;
        }

        /// <summary>
        /// Determines whether [is valid IP] [the specified addr].
        /// </summary>
        /// <param name="addr">The addr.</param>
        /// <returns>
        ///   <c>true</c> if [is valid IP] [the specified addr]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsValidIP(string addr)
        {
            // The first octet must be 1 to 255, so 0.x.x.x is rejected. Later octets allow 0 to
            // 255 with no leading zeros, so "010" fails. Padding or extra text fails too, because
            // of the anchors.
            Regex ipRegex = new Regex(@"^([1-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])(\.([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])){3}$");
            // A null address reaches the regex and throws, since only the empty string is checked
            // first.
            return addr != "" && ipRegex.IsMatch(addr);
        }

        #endregion
    }
}
