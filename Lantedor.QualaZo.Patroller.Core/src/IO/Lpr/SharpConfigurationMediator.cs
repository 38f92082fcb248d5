using System;
using System.Globalization;
using System.ServiceModel;
using Lantedor.QualaZo.Common.ServiceModel.Bindings;

namespace Lantedor.QualaZo.Patroller.Core.IO.Lpr
{
    /// <summary>
    /// Asks the configuration service of a plate reader unit (Sharp) to load the extension of an
    /// application in one of the API versions it is compatible with, before the plate reader
    /// service of that unit is used.
    /// </summary>
    public static class SharpConfigurationMediator
    {
        private const string ConfigurationWcfAddressFormat = "net.tcp://{0}:{1}/Configuration/";
        private const int DefaultPort = 4545;

        /// <summary>
        /// Loads the application's extension on the unit, trying each compatible API version in turn.
        /// </summary>
        /// <param name="host">The unit's host name, optionally "host:port".</param>
        /// <param name="application">The application whose extension is loaded.</param>
        /// <param name="compatibleApiVersions">The API versions the caller can work with.</param>
        /// <param name="serviceNotFound">True when the unit has no configuration service (older Sharp or simulator).</param>
        /// <param name="message">What happened.</param>
        /// <returns>True when one of the versions was loaded.</returns>
        public static bool TrySetConfiguration(string host, string application, string[] compatibleApiVersions, out bool serviceNotFound, out string message)
        {
            serviceNotFound = false;

            var hostName = host;
            var port = DefaultPort;
            if (host.Contains(":"))
            {
                var parsedHost = host.Split(':');
                int.TryParse(parsedHost[1], out port);
                hostName = parsedHost[0];
            }

            var address = new EndpointAddress(string.Format(CultureInfo.InvariantCulture, ConfigurationWcfAddressFormat, hostName, port));
            var factory = new ChannelFactory<Common.Services.GeneratedProxy.PlateReaderWCF.ConfigurationService>(BindingsHelpers.GetNetTcpBinding(), address);
            try
            {
                var service = factory.CreateChannel();
                service.SayHello();

                foreach (var version in compatibleApiVersions)
                {
                    if (service.LoadExtension(application, version))
                    {
                        message = string.Format(CultureInfo.InvariantCulture, "{0} extension {1} loaded on {2}.", application, version, host);
                        return true;
                    }
                }

                message = string.Format(CultureInfo.InvariantCulture, "{0} on {1} supports none of the versions {2}.", application, host, string.Join(", ", compatibleApiVersions));
                return false;
            }
            catch (Exception ex) when (ex is EndpointNotFoundException || ex is ActionNotSupportedException || ex is System.Net.Sockets.SocketException)
            {
                serviceNotFound = true;
                message = ex.Message;
                return false;
            }
            catch (Exception ex) when (ex is CommunicationException || ex is TimeoutException)
            {
                message = ex.Message;
                return false;
            }
            finally
            {
                factory.Abort();
            }
        }
    }
}
