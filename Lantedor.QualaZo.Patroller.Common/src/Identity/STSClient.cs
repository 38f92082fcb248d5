using System;
using System.Diagnostics;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using IdentityModel;
using IdentityModel.Client;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Cloud.Infrastructure.ValueObjects.Communication;

namespace Lantedor.QualaZo.Patroller.Common.Identity
{
    /// <summary>
    /// Client of the PlateLink STS: browser sign-in through OpenID Connect, or a client-credentials
    /// request signed with the patroller's registration key.
    /// </summary>
    public class STSClient : ISTSClient
    {
        private const string ClientId = "patroller";
        private const string Scope = "openid profile offline_access";
        private const string RedirectUri = "http://127.0.0.1/patroller";
        private static readonly TimeSpan AssertionLifetime = TimeSpan.FromMinutes(5);

        private readonly TraceSource m_logger;

        /// <summary>
        /// Creates a client that traces to <paramref name="logger"/>.
        /// </summary>
        public STSClient(TraceSource logger)
        {
            m_logger = logger;
        }

        /// <inheritdoc />
        public async Task<AuthenticateResult> LoginAsync(IBrowser loginWebBrowser)
        {
            var options = new OidcClientOptions
            {
                Authority = SettingsManager.SettingStsUri,
                ClientId = ClientId,
                Scope = Scope,
                RedirectUri = RedirectUri,
                Browser = loginWebBrowser
            };

            var result = await new OidcClient(options).LoginAsync(new LoginRequest()).ConfigureAwait(false);
            if (result.IsError)
            {
                m_logger?.TraceEvent(TraceEventType.Warning, 0, "STS login failed: {0}.", result.Error);
            }

            return AuthenticateResult.FromLoginResultToken(result);
        }

        /// <inheritdoc />
        public TokenResponse LoginWithAssertion(PlateLinkInfo infos)
        {
            // Run off the caller's context so that waiting here cannot deadlock a UI thread.
            return Task.Run(() => LoginWithAssertionAsync(infos)).GetAwaiter().GetResult();
        }

        private async Task<TokenResponse> LoginWithAssertionAsync(PlateLinkInfo infos)
        {
            var tokenEndpoint = infos.StsUri.TrimEnd('/') + "/connect/token";

            using (var httpClient = new HttpClient())
            {
                var response = await httpClient.RequestClientCredentialsTokenAsync(new ClientCredentialsTokenRequest
                {
                    Address = tokenEndpoint,
                    ClientId = infos.RegistrationId,
                    ClientAssertion = new ClientAssertion
                    {
                        Type = OidcConstants.ClientAssertionTypes.JwtBearer,
                        Value = CreateAssertion(infos.RegistrationId, tokenEndpoint)
                    }
                }).ConfigureAwait(false);

                if (response.IsError)
                {
                    m_logger?.TraceEvent(TraceEventType.Warning, 0, "STS assertion login failed: {0}.", response.Error);
                }

                return response;
            }
        }

        /// <summary>
        /// A JWT (RS256) naming the registration as issuer and subject and the token endpoint as
        /// audience, signed with the registration's private key from the machine key store.
        /// </summary>
        private static string CreateAssertion(string registrationId, string audience)
        {
            var now = DateTimeOffset.UtcNow;
            var header = "{\"alg\":\"RS256\",\"typ\":\"JWT\"}";
            var payload = "{" +
                          $"\"iss\":\"{registrationId}\"," +
                          $"\"sub\":\"{registrationId}\"," +
                          $"\"aud\":\"{audience}\"," +
                          $"\"jti\":\"{Guid.NewGuid():N}\"," +
                          $"\"iat\":{now.ToUnixTimeSeconds()}," +
                          $"\"exp\":{now.Add(AssertionLifetime).ToUnixTimeSeconds()}" +
                          "}";

            var unsigned = Base64Url.Encode(Encoding.UTF8.GetBytes(header)) + "." + Base64Url.Encode(Encoding.UTF8.GetBytes(payload));

            var parameters = new CspParameters
            {
                KeyContainerName = PlateLinkRegistration.KeyContainerPrefix + registrationId,
                Flags = CspProviderFlags.UseMachineKeyStore | CspProviderFlags.UseExistingKey
            };

            using (var rsa = new RSACryptoServiceProvider(parameters))
            {
                var signature = rsa.SignData(Encoding.ASCII.GetBytes(unsigned), CryptoConfig.MapNameToOID("SHA256"));
                return unsigned + "." + Base64Url.Encode(signature);
            }
        }
    }
}
