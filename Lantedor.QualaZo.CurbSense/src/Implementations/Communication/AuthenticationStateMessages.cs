using Lantedor.QualaZo.Cloud.Infrastructure.Interfaces.Communication;
using Lantedor.QualaZo.Resource.Strings;

namespace Lantedor.QualaZo.CurbSense.Implementations.Communication
{
    /// <summary>
    /// Provides access to the authentication state messages related to CurbSense.
    /// </summary>
    public class AuthenticationStateMessages : IAuthenticationStateDiagnosticMessages
    {
        /// <inheritdoc />
        public string ServiceName => "Lantedor Curb Sense™";

        /// <inheritdoc />
        public string StateConnected => Language.STE_PATROLLER_DIAGNOSTICS_ROLE_CONNECTED;

        /// <inheritdoc />
        public string StateDisconnected => Language.STE_PATROLLER_DIAGNOSTICS_ROLE_DISCONNECTED;

        /// <inheritdoc />
        public string StateError => StateDisconnected;

        /// <inheritdoc />
        public string StateExpired => StateDisconnected;
    }
}
