using System;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.QualaZo.Cloud.Infrastructure.ValueObjects.Communication;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Results;

namespace Lantedor.QualaZo.Cloud.Infrastructure.Interfaces.Communication
{
    /// <summary>
    /// Wraps the OIDC client calls; the state object is updated by its callers, not by this client.
    /// </summary>
    public interface IAuthenticationClient : IDisposable
    {
        #region Method

        /// <summary>
        /// Tries to log off using the specified identity.
        /// </summary>
        /// <param name="identity">Identity.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Returns true if the logoff was submitted to the server successfully; otherwise returns false.</returns>
        Task<bool> LogOffAsync(IdentityInfo identity, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Tries to log on.
        /// </summary>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Returns login result.</returns>
        Task<LoginResult> LogOnAsync(CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Refreshes the identity.
        /// </summary>
        /// <param name="identity">Identity.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Returns refresh result.</returns>
        Task<RefreshTokenResult> RefreshIdentityAsync(IdentityInfo identity, CancellationToken cancellationToken = default(CancellationToken));

        #endregion Method
    }
}
