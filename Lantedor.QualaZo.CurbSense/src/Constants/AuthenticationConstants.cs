using System;

namespace Lantedor.QualaZo.CurbSense.Constants
{
    /// <summary>
    /// Constants and default values for client identification at STS.
    /// </summary>
    public static class AuthenticationConstants
    {
        /// <summary>
        /// Default client identifier for the PARM clients.
        /// </summary>
        public const string ClientId = "pct";

        /// <summary>
        /// Default scope for the PARM clients.
        /// </summary>
        public const string Scope = "openid profile offline_access autovuapi";

        /// <summary>
        /// Default redirect URI for the PARM clients.
        /// </summary>
        public const string RedirectUri = "http://localhost/CurbSense/RedirectUri/";

        /// <summary>
        /// The maximum wait before abandoning the shutdown of background tasks.
        /// </summary>
        public static readonly TimeSpan StopBackgroundProcessingTimeout = TimeSpan.FromSeconds(15);
    }
}
