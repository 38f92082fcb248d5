using System;
using System.Diagnostics;
using System.Linq;
using System.Security.Claims;
using System.Text;
using IdentityModel;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Cloud.Infrastructure.ValueObjects.Communication;
using Newtonsoft.Json.Linq;

namespace Lantedor.QualaZo.Patroller.Common.Identity
{
    /// <summary>
    /// Signs the patroller in to the PlateLink STS with its registration and hands the identity
    /// obtained to the Patroller's data sharing.
    /// </summary>
    public class STSLoginWorkflow
    {
        private readonly object m_lock = new object();
        private IPatrollerWorkspace m_workspace;
        private ISTSClient m_stsClient;
        private bool m_setDataSharingIdentity;

        /// <summary>
        /// The identity of the last login; Unauthenticated until a login succeeds.
        /// </summary>
        public IdentityInfo Identity { get; private set; } = IdentityInfo.Unauthenticated;

        /// <summary>
        /// Wires the workflow; <paramref name="setDataSharingIdentity"/> hands each login's identity
        /// to the workspace's Patroller.
        /// </summary>
        public void Initialize(IPatrollerWorkspace workspace, ISTSClient stsClient, bool setDataSharingIdentity)
        {
            m_workspace = workspace;
            m_stsClient = stsClient;
            m_setDataSharingIdentity = setDataSharingIdentity;
        }

        /// <summary>
        /// Logs in with the registration from the settings; a patroller that is not registered,
        /// or a failed login, leaves the identity unauthenticated.
        /// </summary>
        public void Login()
        {
            if (m_stsClient == null)
            {
                return;
            }

            lock (m_lock)
            {
                var infos = new PlateLinkInfo(SettingsManager.SettingStsUri, SettingsManager.SettingPlateLinkRegistrationId);
                var identity = IdentityInfo.Unauthenticated;

                if (infos.IsRegistered)
                {
                    try
                    {
                        var response = m_stsClient.LoginWithAssertion(infos);
                        if (response != null && !response.IsError)
                        {
                            var claims = ReadClaims(response.AccessToken);
                            identity = new IdentityInfo(response.AccessToken, DateTime.UtcNow.AddSeconds(response.ExpiresIn), claims, response.RefreshToken);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.PlateLink.TraceEvent(TraceEventType.Warning, 0, "STS login failed: {0}.", e.Message);
                    }
                }
                else
                {
                    Logger.PlateLink.TraceEvent(TraceEventType.Information, 0, "The patroller is not registered to PlateLink: no STS login.");
                }

                Identity = identity;

                if (m_setDataSharingIdentity)
                {
                    m_workspace?.Patroller?.SetDataSharingIdentityInfo(identity);
                }
            }
        }

        /// <summary>
        /// The claims of a JWT access token's payload; none when the token is not a JWT.
        /// </summary>
        private static Claim[] ReadClaims(string accessToken)
        {
            var parts = accessToken?.Split('.');
            if (parts == null || parts.Length != 3)
            {
                return Array.Empty<Claim>();
            }

            var payload = JObject.Parse(Encoding.UTF8.GetString(Base64Url.Decode(parts[1])));
            return payload.Properties()
                          .SelectMany(p => p.Value is JArray values
                                               ? values.Select(v => new Claim(p.Name, v.ToString()))
                                               : new[] { new Claim(p.Name, p.Value.ToString()) })
                          .ToArray();
        }
    }
}
