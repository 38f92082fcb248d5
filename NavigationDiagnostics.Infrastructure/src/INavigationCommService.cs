using System.Net;

namespace NavigationDiagnostics.Infrastructure
{
    /// <summary>
    /// Interface definition for the network communication service
    /// </summary>
    public interface INavigationCommService
    {
        /// <summary>
        /// Get a message from the connected unit.
        /// </summary>
        /// <param name="navigationField">a navigation field containing the URL extension</param>
        void Get(INavigationField navigationField);

        /// <summary>
        /// Set data on the connected unit
        /// </summary>
        /// <param name="diagnostics">a navigation field containing the URL extension and data</param>
        bool Set(IWritableNavigationField diagnostics);

        /// <summary>
        /// Execute an arbitrary HTTP(S) request that returns an array of strings.
        /// </summary>
        /// <param name="url">URL = scheme + host + port + path + parameters</param>
        /// <param name="method">HTTP method, e.g. 'POST', 'PUT', 'DELETE', 'GET' or 'OPTIONS'</param>
        /// <returns>HTTP response body split with LineFeed</returns>
        string[] ExecuteQuery(string url, string method);

        /// <summary>
        /// IP address of the local host
        /// </summary>
        IPAddress LocalAddress { get; set; }

        /// <summary>
        /// IP address of the connected unit
        /// </summary>
        IPAddress UnitIpAddress { get; set; }

        /// <summary>
        /// TCP port number for server on the connected unit
        /// </summary>
        int UnitTcpPort { get; set; }

        /// <summary>
        /// Is the service connected to the unit
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Refresh if need
        /// </summary>
        /// <param name="connected">Is the service connected to the unit</param>
        void Refresh(bool connected);

        /// <summary>
        /// Register a diagnostics
        /// </summary>
        /// <param name="navigationField">diagnostics to be registered</param>
        void Register(INavigationField navigationField);

        /// <summary>
        /// Unregister a diagnostics
        /// </summary>
        /// <param name="navigationField">diagnostics to be unregistered</param>
        void Unregister(INavigationField navigationField);

        /// <summary>
        /// Start the service
        /// </summary>
        void Start();

        /// <summary>
        /// Stop the service
        /// </summary>
        void Stop();
    }
}
