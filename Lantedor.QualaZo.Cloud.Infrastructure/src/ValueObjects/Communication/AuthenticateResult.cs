/*
 * Normalizes the outcome of an OIDC login or token refresh into one success-or-error value. The
 * two factories check the library result, reject responses that lack tokens, and build an
 * IdentityInfo from the login claims or from the previous identity. The constructor derives
 * IsError from the final Error text, so any result with no usable identity counts as an error.
 */
using System;
using System.Linq;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Results;

namespace Lantedor.QualaZo.Cloud.Infrastructure.ValueObjects.Communication
{
    /// <summary>
    /// Authentication result.
    /// </summary>
    public class AuthenticateResult
    {
        /// <summary>
        /// Carries no identity and the fixed error "FeatureMissing", so its IsError is true.
        /// </summary>
        public static readonly AuthenticateResult FeatureMissingResult = new AuthenticateResult(null, "FeatureMissing");

        public string Error { get; }

        public IdentityInfo IdentityInfo { get; }

        public bool IsError { get; }

        /// <summary>
        /// A blank error is replaced when the identity is missing or has no access token, so new
        /// AuthenticateResult(null, null) ends with Error "Unauthenticated" and IsError true.
        /// </summary>
        public AuthenticateResult(IdentityInfo identity, string error)
        {
            IdentityInfo = identity;
            Error = error ?? String.Empty;

            if (String.IsNullOrEmpty(error))
            {
                if (identity == null || !identity.IsAuthenticated)
                {
                    Error = "Unauthenticated";
                }
            }

            // IsError depends only on the resolved Error text, so an authenticated identity
            // combined with an explicit error still counts as an error.
            IsError = !string.IsNullOrEmpty(Error);
        }

        #region Public methods

        /// <summary>
        /// A login counts as successful only when both an access token and a refresh token are
        /// present, and the profile is read from the user's claims.
        /// </summary>
        public static AuthenticateResult FromLoginResultToken(LoginResult result)
        {
            if (result.IsError)
            {
                return new AuthenticateResult(null, result.Error);
            }
            else if (string.IsNullOrEmpty(result.AccessToken) || string.IsNullOrEmpty(result.RefreshToken))
            {
                return new AuthenticateResult(null, "Unauthenticated");
            }

            var identity = new IdentityInfo(result.AccessToken, result.AccessTokenExpiration, result.User.Claims.ToArray(), result.RefreshToken);
            return new AuthenticateResult(identity, string.Empty);
        }

        /// <summary>
        /// previousIdentity must be non-null on the success path, because its tenant, login name,
        /// names and features are copied into the new identity.
        /// </summary>
        public static AuthenticateResult FromRefreshToken(RefreshTokenResult refreshToken, IdentityInfo previousIdentity)
        {
            if (refreshToken.IsError)
            {
                return new AuthenticateResult(null, refreshToken.Error);
            }
            else if (string.IsNullOrEmpty(refreshToken.AccessToken) || string.IsNullOrEmpty(refreshToken.RefreshToken) || refreshToken.ExpiresIn < 0)
            {
                return new AuthenticateResult(null, "Unauthenticated");
            }

            var identity = new IdentityInfo(previousIdentity, refreshToken);
            return new AuthenticateResult(identity, string.Empty);
        }

        #endregion
    }
}
