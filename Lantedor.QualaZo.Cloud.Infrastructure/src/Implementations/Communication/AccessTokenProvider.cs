/*
 * Supplies the bearer authorization header for outgoing service-client requests through the
 * Microsoft.Rest ITokenProvider contract. Each call asks the authentication service for an
 * identity that stays valid for at least MinimumValidityPeriod, possibly refreshing it. A failed
 * result is turned into an exception, and a successful one yields its access token.
 */
using System;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.QualaZo.Cloud.Infrastructure.Extensions;
using Lantedor.QualaZo.Cloud.Infrastructure.Interfaces.Communication;
using Microsoft.Rest;

namespace Lantedor.QualaZo.Cloud.Infrastructure.Implementations.Communication
{
    /// <summary>
    /// Access token provider to be used with ServiceClientCredentials
    /// </summary>
    public class AccessTokenProvider : ITokenProvider
    {
        public IAuthenticationService AuthenticationService { get; }

        public TimeSpan MinimumValidityPeriod { get; }

        /// <summary>
        /// With a zero period, any identity the service currently treats as valid is accepted as it
        /// is.
        /// </summary>
        public AccessTokenProvider(IAuthenticationService authenticationService) : this(authenticationService, TimeSpan.Zero)
        {
        }

        public AccessTokenProvider(IAuthenticationService authenticationService, TimeSpan minimumValidityPeriod)
        {
            Guard.ArgumentNotNull(authenticationService, "authenticationService");
            // Negative periods are passed to Guard as out of range.
            Guard.ArgumentInRange(TimeSpan.Zero, TimeSpan.MaxValue, minimumValidityPeriod, "minimumValidityPeriod");
            AuthenticationService = authenticationService;
            MinimumValidityPeriod = minimumValidityPeriod;
        }

        public async Task<AuthenticationHeaderValue> GetAuthenticationHeaderAsync(CancellationToken cancellationToken)
        {
            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context.
            var result = await AuthenticationService.GetOrRefreshIdentityAsync(MinimumValidityPeriod, cancellationToken).ConfigureAwait(false);
            if (result.IsError)
            {
                // The exception comes from the failed result itself, so its error text reaches the
                // caller instead of a header with an empty token.
                throw result.CreateAuthenticationException();
            }
            else
            {
                return new AuthenticationHeaderValue("Bearer", result.IdentityInfo.AccessToken);
            }
        }
    }
}
