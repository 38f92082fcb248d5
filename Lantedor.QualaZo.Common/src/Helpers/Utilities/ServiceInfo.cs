namespace Lantedor.QualaZo.Common.Helpers.Utilities
{
    /// <summary>
    /// A Windows service and its status, as read by <see cref="ServiceManager"/>.
    /// </summary>
    public class ServiceInfo
    {
        public ServiceInfo(string serviceName, ServiceStatus serviceStatus)
        {
            ServiceName = serviceName;
            ServiceStatus = serviceStatus;
        }

        public string ServiceName { get; }

        public ServiceStatus ServiceStatus { get; }
    }
}
