using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using IdentityModel;
using IdentityModel.Client;
using IdentityModel.OidcClient.Browser;
using Lantedor.QualaZo.Cloud.Infrastructure.ValueObjects.Communication;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Common.Identity;
using Xunit;

namespace PatrollerCommon.Tests
{
    // Part 014: the PlateLink STS login the patroller's workspace runs after a user logs in, and
    // the installation-type check both programs run at start.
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

        // The Patroller and its config tool end at start when the installation type that the
        // settings read from Options.config holds no flag, or a bit no flag defines.
        [Fact]
        public void InstallationTypeIsValidOnlyWithKnownFlags()
        {
            Assert.True(StartCheckPasses("CityParkingEnforcement, SupportsMapInfo"));
            Assert.False(StartCheckPasses("None"));
            Assert.False(StartCheckPasses((1 << 30).ToString()));
        }

        /// <summary>
        /// Runs the programs' start check on the given Options value, in a new application domain:
        /// the settings read Options.config once per domain.
        /// </summary>
        private static bool StartCheckPasses(string options)
        {
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Options.config");
            var previous = File.Exists(file) ? File.ReadAllBytes(file) : null;
            var domain = AppDomain.CreateDomain("Start", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                File.WriteAllText(file, "<configuration><appSettings><add key=\"Options\" value=\"" + options + "\" /></appSettings></configuration>");
                domain.DoCallBack(RunStartCheck);
                return (bool)domain.GetData("valid");
            }
            finally
            {
                AppDomain.Unload(domain);
                if (previous == null)
                    File.Delete(file);
                else
                    File.WriteAllBytes(file, previous);
            }
        }

        private static void RunStartCheck()
        {
            AppDomain.CurrentDomain.SetData("valid", SettingsManager.InstallationType.IsValid());
        }
    }
}
