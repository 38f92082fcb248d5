using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.QualaZo.Cloud.Infrastructure.Enumerations;
using Lantedor.QualaZo.Cloud.Infrastructure.ValueObjects.Communication;

namespace Lantedor.QualaZo.Cloud.Infrastructure.Interfaces.Communication
{
    /// <summary>
    /// Authentication service for QualaZo cloud based services.
    /// Performs all authentication operations including log on and log off. Irrespective of any component stopping or disposing this component, tasks created from log off operations will remain uninterrupted.
    /// </summary>
    public interface IAuthenticationService : IDisposable
    {
        #region Properties

        /// <summary>
        /// Gets a value indicating if the service has pending log off tasks.
        /// </summary>
        bool HasPendingLogOffTasks { get; }

        /// <summary>
        /// Gets a value indicating if the service is busy doing remote authentication.
        /// </summary>
        bool IsBusy { get; }

        /// <summary>
        /// Gets the current authentication state.
        /// </summary>
        IAuthenticationState State { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Gets or refreshes the current identity based on the minimum expected validity period.
        /// </summary>
        /// <param name="minimumValidityPeriod">Minimum token validity period. An identity will be renewed if the remaining time is less then the requested validity period.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Returns the authentication result, or null if no valid identity exists.</returns>
        Task<AuthenticateResult> GetOrRefreshIdentityAsync(
            TimeSpan minimumValidityPeriod,
            CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Performs a log off.
        /// </summary>
        /// <param name="cancellationToken">Cancellation token.</param>
        Task<bool> LogOffAsync(CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Performs a log-on.
        /// </summary>
        /// <param name="expectedFeatures">
        /// List of features that are expected for authentication. 
        /// If this is not specified then no feature validation will be performed during authentication.
        /// </param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Authentication result.</returns>
        Task<AuthenticateResult> LogOnAsync(IEnumerable<CloudFeatures> expectedFeatures = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Refreshes the specified identity.
        /// </summary>
        /// <param name="identityToRenew">Identity to refresh. If not specified the current identity will be refreshed, if any.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Returns the authentication result, or null if no valid identity exists.</returns>
        Task<AuthenticateResult> RefreshIdentityAsync(
            IdentityInfo identityToRenew = null,
            CancellationToken cancellationToken = default(CancellationToken));

        #endregion Methods
    }
}
