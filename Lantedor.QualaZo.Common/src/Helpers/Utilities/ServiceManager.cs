using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using Lantedor.QualaZo.Common.Diagnostics;

namespace Lantedor.QualaZo.Common.Helpers.Utilities
{
    /// <summary>
    /// Reads the status of Windows services.
    /// </summary>
    public class ServiceManager
    {
        /// <summary>
        /// Category of the messages posted by this manager.
        /// </summary>
        private readonly string m_name;

        public ServiceManager(string name)
        {
            m_name = name;
        }

        /// <summary>
        /// The status of each named service: NotInstalled when the machine has no such service,
        /// Unknown when the services cannot be read.
        /// </summary>
        public List<ServiceInfo> GetServiceStatus(IEnumerable<string> serviceNames)
        {
            ServiceController[] services = null;
            try
            {
                services = ServiceController.GetServices();
            }
            catch (Exception ex)
            {
                MessageManager.This.PostWarning(m_name, "Cannot read the Windows services.", ex);
            }

            try
            {
                return serviceNames.Select(serviceName => new ServiceInfo(serviceName, GetStatus(services, serviceName))).ToList();
            }
            finally
            {
                foreach (var service in services ?? new ServiceController[0])
                {
                    service.Dispose();
                }
            }
        }

        private ServiceStatus GetStatus(ServiceController[] services, string serviceName)
        {
            if (services == null)
            {
                return ServiceStatus.Unknown;
            }

            var service = services.FirstOrDefault(s => string.Equals(s.ServiceName, serviceName, StringComparison.OrdinalIgnoreCase));
            if (service == null)
            {
                return ServiceStatus.NotInstalled;
            }

            try
            {
                switch (service.Status)
                {
                    case ServiceControllerStatus.Running: return ServiceStatus.Running;
                    case ServiceControllerStatus.Stopped: return ServiceStatus.Stopped;
                    case ServiceControllerStatus.ContinuePending: return ServiceStatus.ContinuePending;
                    case ServiceControllerStatus.Paused: return ServiceStatus.Paused;
                    case ServiceControllerStatus.PausePending: return ServiceStatus.PausePending;
                    case ServiceControllerStatus.StartPending: return ServiceStatus.StartPending;
                    case ServiceControllerStatus.StopPending: return ServiceStatus.StopPending;
                    default: return ServiceStatus.Unknown;
                }
            }
            catch (Exception ex)
            {
                MessageManager.This.PostWarning(m_name, "Cannot read the status of the service " + serviceName + ".", ex);
                return ServiceStatus.Unknown;
            }
        }
    }
}
