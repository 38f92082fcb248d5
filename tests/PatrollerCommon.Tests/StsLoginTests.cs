using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using IdentityModel;
using IdentityModel.Client;
using IdentityModel.OidcClient.Browser;
using Lantedor.QualaZo.Cloud.Infrastructure.ValueObjects.Communication;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Common.Identity;
using Xunit;

namespace PatrollerCommon.Tests
{
    // Part 014: the PlateLink STS login the patroller's workspace runs after a user logs in.
    public class StsLoginTests
    {
        private sealed class FakeStsClient : ISTSClient
        {
            public Func<PlateLinkInfo, TokenResponse> Answer;
            public PlateLinkInfo Received;

            public Task<AuthenticateResult> LoginAsync(IBrowser loginWebBrowser) => throw new NotSupportedException();

            public TokenResponse LoginWithAssertion(PlateLinkInfo infos)
            {
                Received = infos;
                return Answer(infos);
            }
        }

        private static TokenResponse TokenWithTenant(string tenant)
        {
            var payload = Base64Url.Encode(Encoding.UTF8.GetBytes(
                "{\"http://schemas.autovuptms.com/ws/2017/08/identity/claims/tenantid\":\"" + tenant + "\"}"));
            var json = "{\"access_token\":\"e30." + payload + ".c2ln\",\"expires_in\":3600,\"token_type\":\"Bearer\"}";
            var http = new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(json, Encoding.UTF8, "application/json") };
            return ProtocolResponse.FromHttpResponseAsync<TokenResponse>(http).GetAwaiter().GetResult();
        }

        [Fact]
        public void LoginWithTheRegistrationGivesTheTokensIdentity()
        {
            SettingsManager.SettingStsUri = "http://localhost:1/sts";
            SettingsManager.SettingPlateLinkRegistrationId = "reg-1";
            var client = new FakeStsClient { Answer = _ => TokenWithTenant("tenant-7") };
            var workflow = new STSLoginWorkflow();
            workflow.Initialize(null, client, false);

            workflow.Login();

            Assert.Equal("reg-1", client.Received.RegistrationId);
            Assert.True(workflow.Identity.IsAuthenticated);
            Assert.Equal("tenant-7", workflow.Identity.TenantId);

            // A failing STS leaves the patroller unauthenticated instead of stopping the login.
            client.Answer = _ => throw new HttpRequestException("refused");
            workflow.Login();
            Assert.False(workflow.Identity.IsAuthenticated);

            // Without a registration the STS is not asked at all.
            client.Received = null;
            SettingsManager.SettingPlateLinkRegistrationId = string.Empty;
            workflow.Login();
            Assert.Null(client.Received);
            Assert.False(workflow.Identity.IsAuthenticated);
        }
    }
}
