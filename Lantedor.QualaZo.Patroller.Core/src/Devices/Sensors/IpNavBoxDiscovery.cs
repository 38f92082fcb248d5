/*
 * Finds the navigation boards attached to the configured plate reader units.
 * DiscoverNavigationMezzanines collects the distinct PlateReaderHost strings and passes each to
 * GetMezzanineIp. It keeps one NavigationBoxDescription per distinct board IP, labelled with the
 * first host that reported it. GetMezzanineIp first calls
 * SharpConfigurationMediator.TrySetConfiguration, then opens a duplex WCF channel over net.tcp and
 * reads the unit's component firmware list. Any failure in that sequence is swallowed, so an
 * unreachable or incompatible unit just yields null and is left out of the results.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.ServiceModel;
using Lantedor.QualaZo.Common.Constants;
using Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core.IO.Lpr;
using Lantedor.LicensePlateManagement.Common;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Sensors
{
    public class IpNavBoxDiscovery
    {
        public static List<NavigationBoxDescription> DiscoverNavigationMezzanines(ConnectionSettings[] allConfiguredLprUnits)
        {
            var results = new List<NavigationBoxDescription>();

            var hosts = new List<string>();

            foreach (ConnectionSettings settings in allConfiguredLprUnits)
            {
                // Hosts are compared as exact strings, so "unit" and "unit:8001" count as two
                // separate hosts.
                if (!hosts.Contains(settings.PlateReaderHost))
                {
                    hosts.Add(settings.PlateReaderHost);
                }
            }

            foreach (string host in hosts)
            {
                IPAddress navIpAddress = GetMezzanineIp(host);

                if (navIpAddress != null)
                {
                    // Two hosts that report the same board IP give one entry, which keeps the host
                    // that comes first in configuration order.
                    bool isAlreadyDiscovered = results.Any(u => u.IpAddress.Equals(navIpAddress));

                    if (!isAlreadyDiscovered)
                    {
                        results.Add(new NavigationBoxDescription(navIpAddress, host));
                    }
                }
            }
            return results;
        }

        public static IPAddress GetMezzanineIp(string host)
        {
            // This is the only API version offered to the configuration service.
            var compatibleApiVersions = new[] { "v201309" };

            // Starts empty so that any exception below falls through to the null return at the
            // end.
            var componentVersions = new ComponentFirmwareVersion[] { };
            try
            {
                bool serviceNotFound;
                string compatibilityStatus;
                // A unit without the configuration service still gets the firmware query; any
                // other failure skips it.
                bool success = SharpConfigurationMediator.TrySetConfiguration(host, "Patroller", compatibleApiVersions, out serviceNotFound, out compatibilityStatus);
                // A unit without the configuration service still gets the version query; any
                // other failure skips it.
                if (success || serviceNotFound)
                {
                    var hostName = host;
                    int port = Constants.PlateReaderDefaultConnectionPort;
                    if (host.Contains(":"))
                    {
                        var parsedHost = host.Split(':');
                        int.TryParse(parsedHost[1], out port);
                        hostName = parsedHost[0];
                    }
                    string tcpUri = string.Format(CultureInfo.InvariantCulture, "net.tcp://{0}:{1}/PlateReader/", hostName, port);
                    var endpointAddress = new EndpointAddress(tcpUri);
                    
                    using (var callback = new PlateReaderCallback(false))
                    {
                        // The binding comes from the endpoint configuration named
                        // "PlateReaderService", and the address built above replaces the
                        // configured one.
                        var channel = new DuplexChannelFactory<PlateReaderService>(new InstanceContext(callback), "PlateReaderService", endpointAddress);
                        try
                        {
                            var proxyObject = channel.CreateChannel();
                            if (proxyObject != null)
                            {
                                componentVersions = proxyObject.GetComponentFirmwareVersions();
                            }

                            // Close is only reached on success. On an exception the channel is
                            // aborted instead, because closing a faulted channel can itself throw,
                            // and the exception is then rethrown to the outer catch.
                            channel.Close();
                        }
                        catch
                        {
                            channel.Abort();
                            throw;
                        }
                    }
                }
            }
            catch (Exception)
            { }

            // componentVersions is still empty after a failure, or null if the service returned
            // null. The first component whose type contains "NAV_Board", ignoring case, is used.
            var navBoardComponent = componentVersions != null ? componentVersions.FirstOrDefault(c => c.ComponentType.Contains("NAV_Board", StringComparison.InvariantCultureIgnoreCase)) : null;
            IPAddress mezzanineAddress;
            // A board entry whose IpAddress text does not parse is treated the same as having no
            // board.
            if (navBoardComponent != null && IPAddress.TryParse(navBoardComponent.IpAddress, out mezzanineAddress))
            {
                return mezzanineAddress;
            } 
            return null;
        }
    }
}
