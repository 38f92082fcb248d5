/*
 * Immutable access-token identity, apart from the first and last names. It can be built from
 * explicit values, from OIDC claims, or from a previous identity plus a refresh result, which
 * keeps the profile and replaces the tokens. Authentication depends only on having a non-empty
 * access token, and expiry compares a UTC expiration with the current UTC time.
 */
using System;
using System.Linq;
using System.Security.Claims;
using Lantedor.QualaZo.Cloud.Infrastructure.Enumerations;
using Lantedor.QualaZo.Cloud.Infrastructure.Extensions;
using IdentityModel.OidcClient.Results;

namespace Lantedor.QualaZo.Cloud.Infrastructure.ValueObjects.Communication
{
    public sealed class IdentityInfo
    {
        #region Static Fields

        /// <summary>
        /// Built by the private constructor, so every string is empty, the expiration is MinValue
        /// and Features stays null. IsAuthenticated is therefore false.
        /// </summary>
        public static IdentityInfo Unauthenticated = new IdentityInfo();
        /// <summary>
        /// Has a non-empty token and a MinValue expiration, so IsAuthenticated is true and
        /// IsExpired is always true.
        /// </summary>
        public static IdentityInfo Expired = new IdentityInfo("ExpiredToken", DateTime.MinValue);

        #endregion

        #region Properties

        public string AccessToken { get; } = string.Empty;
        public DateTime AccessTokenExpiration { get; } = DateTime.MinValue;
        public string RefreshToken { get; } = string.Empty;

        public string TenantId { get; } = string.Empty;
        public string PrincipalId { get; } = string.Empty;
        public string FirstName { get; set; } = string.Empty;
        public string LastName { get; set; } = string.Empty;
        public string LoginName { get; } = string.Empty;
        /// <summary>
        /// The public constructors always set this to a duplicate-free array, which is empty when
        /// no features are given.
        /// </summary>
        public CloudFeatures[] Features { get; }

        /// <summary>
        /// True for any non-empty token, even an expired one, so callers check IsExpired
        /// separately.
        /// </summary>
        public bool IsAuthenticated => !string.IsNullOrEmpty(AccessToken);

        /// <summary>
        /// The comparison is only meaningful because the constructor stores non-sentinel
        /// expirations as UTC.
        /// </summary>
        public bool IsExpired => IsAuthenticated && DateTime.UtcNow >= AccessTokenExpiration;

        #endregion

        #region Constructors

        private IdentityInfo()
        {
        }

        public IdentityInfo(string accessToken, DateTime accessTokenExpiration,
            string tenantId = null, string principalId = null, string loginName = null,
            string firstName = null, string lastName = null, CloudFeatures[] features = null,
            string refreshToken = null)
        {
            AccessToken = accessToken ?? string.Empty;
            // MinValue is kept unchanged as the "no expiration" sentinel. Other values go through
            // ToUniversalTime, which treats an Unspecified kind as local time.
            AccessTokenExpiration = accessTokenExpiration == DateTime.MinValue ? accessTokenExpiration : accessTokenExpiration.ToUniversalTime();
            TenantId = tenantId ?? String.Empty;
            RefreshToken = refreshToken ?? String.Empty;

            PrincipalId = principalId ?? String.Empty;
            LoginName = loginName ?? String.Empty;
            FirstName = firstName ?? String.Empty;
            LastName = lastName ?? String.Empty;
            
            // Duplicates are dropped, so a feature list of [A, A, B] is stored as [A, B].
            Features = features != null ? 
                features.Distinct().ToArray() : 
                Array.Empty<CloudFeatures>();
        }

        /// <summary>
        /// Profile fields are looked up by their claim type URIs. Only feature claims whose value
        /// parses as a CloudFeatures member are kept, and any other feature claim is silently
        /// skipped.
        /// </summary>
        public IdentityInfo(string accessToken, DateTime accessTokenExpiration, Claim[] claims, string refreshToken = "")
            : this(accessToken: accessToken, 
                   accessTokenExpiration: accessTokenExpiration,
                   tenantId: claims.GetByClaimName("http://schemas.autovuptms.com/ws/2017/08/identity/claims/tenantid"),
                   principalId: claims.GetByClaimName("http://schemas.autovuptms.com/ws/2017/08/identity/claims/principalid"),
                   loginName: claims.GetByClaimName("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress"),
                   firstName: claims.GetByClaimName("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/givenname"),
                   lastName: claims.GetByClaimName("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/surname"),
                   features: claims.Where(c => c.Type == "http://schemas.autovuptms.com/ws/2018/06/identity/claims/feature" && Enum.TryParse(c.Value, out CloudFeatures _))
                                   .Select(c => (CloudFeatures)Enum.Parse(typeof(CloudFeatures), c.Value))
                                   .ToArray(),
                   refreshToken: refreshToken)
        {
        }

        /// <summary>
        /// The expiration is computed from the local UTC clock, so an ExpiresIn of 3600 means one
        /// hour from now. The profile fields are copied from the previous identity, which must be
        /// non-null.
        /// </summary>
        public IdentityInfo(IdentityInfo previousIdentity, RefreshTokenResult refreshToken)
            : this(accessToken: refreshToken.AccessToken, // Only these fields are defined in the refresh token
                accessTokenExpiration: DateTime.UtcNow.AddSeconds(refreshToken.ExpiresIn), // Can't rely on the server time (valid only if UTC)
                tenantId: previousIdentity.TenantId,
                principalId: previousIdentity.PrincipalId,
                loginName: previousIdentity.LoginName,
                firstName: previousIdentity.FirstName,
                lastName: previousIdentity.LastName,
                features: previousIdentity.Features,
                refreshToken: refreshToken.RefreshToken) // Only these fields are defined in the refresh token
        {
        }

        #endregion

        /// <summary>
        /// Both identities must be authenticated, and tenant and login name are compared with
        /// ordinal string equality; PrincipalId and the names are ignored. other must be non-null.
        /// </summary>
        public bool IsSameUser(IdentityInfo other)
        {
            return other.IsAuthenticated && IsAuthenticated && TenantId == other.TenantId && LoginName == other.LoginName;
        }
    }
}
