/*
 * Holds a snapshot of the current authentication state: the identity, the connection state, the
 * user authentication status and an error message. TenantId is read through the identity, so it is
 * empty whenever no identity is set.
 */
using Lantedor.QualaZo.Cloud.Infrastructure.Enumerations;

namespace Lantedor.QualaZo.Cloud.Infrastructure.ValueObjects.Communication
{
    public class AuthenticationInfo
    {
        #region Properties

        public IdentityInfo Identity { get; }

        public ConnectionState ConnectionState { get; }

        public string ErrorMessage { get; } = "";

        public string TenantId => Identity?.TenantId ?? string.Empty;

        public UserAuthenticationStatus UserAuthenticationStatus { get; }

        #endregion

        #region Ctor

        /// <summary>
        /// Leaves Identity null, both enums at their default values and ErrorMessage empty.
        /// </summary>
        public AuthenticationInfo()
        {
        }

        public AuthenticationInfo(IdentityInfo identityInfo, ConnectionState connectionState, UserAuthenticationStatus userAuthenticationStatus, string errorMessage)
        {
            Identity = identityInfo;
            ConnectionState = connectionState;
            UserAuthenticationStatus = userAuthenticationStatus;
            ErrorMessage = errorMessage ?? string.Empty;
        }

        #endregion

        /// <summary>
        /// Default is a single shared instance built by the parameterless constructor.
        /// </summary>
        public static readonly AuthenticationInfo Default = new AuthenticationInfo();
    }
}
