/*
 * Supplies the localized labels for the cloud service's authentication states. The error and
 * expired states reuse the disconnected text, so those three states show the same label.
 */
using Lantedor.QualaZo.Cloud.Infrastructure.Interfaces.Communication;
using Lantedor.QualaZo.Resource.Strings;

namespace Lantedor.QualaZo.DataSharing.Implementations
{
    public class AuthenticationStateMessages : IAuthenticationStateDiagnosticMessages
    {
        public string ServiceName => Language.STE_LABEL_CLOUD_SERVICES;

        public string StateConnected => Language.STE_PATROLLER_DIAGNOSTICS_ROLE_CONNECTED;

        public string StateDisconnected => Language.STE_PATROLLER_DIAGNOSTICS_ROLE_DISCONNECTED;

        public string StateError => StateDisconnected;

        public string StateExpired => StateDisconnected;
    }
}
