using Lantedor.QualaZo.CurbSense.Enumerations;
using Lantedor.QualaZo.CurbSense.Exceptions;
using Lantedor.QualaZo.CurbSense.Interfaces;
using Lantedor.QualaZo.Resource.Strings;

namespace Lantedor.QualaZo.CurbSense.ValueObjects.Communication
{
    /// <summary>
    ///     Contains settings for the authentication.
    /// </summary>
    public class AuthenticationSettings : IAuthenticationSettings
    {
        #region  Construction

        /// <summary>
        ///     Initializes a new instance of the <see cref="AuthenticationSettings"/> class.
        /// </summary>
        public AuthenticationSettings(string clientId, string scope, string redirectUri, FeatureId feature, string region, string stsUrl)
        {
            // Every string setting must be non-null and non-empty, and the feature a defined enum
            // value, or construction throws.
            Guard.ArgumentNotNullOrEmptyString(clientId, nameof(clientId));
            Guard.ArgumentNotNullOrEmptyString(scope, nameof(scope));
            Guard.ArgumentNotNullOrEmptyString(redirectUri, nameof(redirectUri));
            Guard.IsEnumDefined(feature, nameof(feature));
            Guard.ArgumentNotNullOrEmptyString(region, nameof(region));
            Guard.ArgumentNotNullOrEmptyString(stsUrl, nameof(stsUrl));

            ClientId = clientId;
            Scope = scope;
            RedirectUri = redirectUri;
            Feature = feature;
            RegionId = region;
            // Kept in a field so that GetStsUrl can check it again before use.
            m_stsUrl = stsUrl;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="AuthenticationSettings"/> class.
        /// </summary>
        public AuthenticationSettings(FeatureId feature, string region, string stsUrl)
            : this(
                "pct",
                "openid profile offline_access autovuapi", 
                "http://localhost/CurbSense/RedirectUri/",
                feature,
                region,
                stsUrl)
        { }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets the client identifier.
        /// </summary>
        public string ClientId { get; }

        /// <summary>
        ///     Gets the feature identifier.
        /// </summary>
        public FeatureId Feature { get; }

        /// <summary>
        ///     Gets the redirect URI.
        /// </summary>
        public string RedirectUri { get; }

        /// <summary>
        ///     Gets the region.
        /// </summary>
        public string RegionId { get; }

        /// <summary>
        ///     Gets the scope.
        /// </summary>
        public string Scope { get; }

        /// <summary>
        ///     Gets the STS url.
        /// </summary>
        public string StsUrl => m_stsUrl;

        #endregion

        /// <summary>
        /// Returns the STS url, throwing EmptyServiceUrlException with a localized message when it
        /// is null or empty instead of handing back a value that cannot be used.
        /// </summary>
        public string GetStsUrl()
        {
            if (string.IsNullOrEmpty(m_stsUrl))
            {
                throw new EmptyServiceUrlException(Language.STE_ERROR_CURBSENSE_STS_URL_NOT_AVAILABLE);
            }

            return m_stsUrl;
        }

        #region Private Members

        /// <summary>
        ///     The STS url.
        /// </summary>
        private string m_stsUrl;

        #endregion
    }
}
