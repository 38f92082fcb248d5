using Lantedor.QualaZo.CurbSense.Client;
using Lantedor.QualaZo.CurbSense.Client.Generated;

namespace Lantedor.QualaZo.CurbSense.Constants
{
    /// <summary>
    /// Contains constants values for the CAS API.
    /// This includes header values and endpoint.
    /// </summary>
    public static class CurbSenseApiConstants
    {
        /// <summary>
        /// The endpoint for the API.
        /// </summary>
        public static string Endpoint = "https://eds.parking-service.example";

        /// <summary>
        /// Contains constants values for the headers in the API.
        /// This includes header names.
        /// </summary>
        public static class Headers
        {
            /// <summary>
            /// Header name that the PARM will be using to communicate their software version.
            /// </summary>
            public const string AppVersion = "X-App-Version";
        }
    }
}
