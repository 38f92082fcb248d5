using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.QualaZo.Cloud.Infrastructure.Enumerations;
using Lantedor.QualaZo.Cloud.Infrastructure.Events;
using Lantedor.QualaZo.Cloud.Infrastructure.ValueObjects.Communication;
using Lantedor.QualaZo.CurbSense.Client.Generated;
using Lantedor.QualaZo.CurbSense.Client.Generated.Models;
using Lantedor.QualaZo.CurbSense.Constants;
using Lantedor.QualaZo.CurbSense.Entities;
using Lantedor.QualaZo.CurbSense.Enumerations;
using Lantedor.QualaZo.CurbSense.Implementations;
using Lantedor.QualaZo.CurbSense.Implementations.Communication;
using Lantedor.QualaZo.CurbSense.Repositories;
using Lantedor.QualaZo.CurbSense.ValueObjects;
using Lantedor.QualaZo.CurbSense.ValueObjects.Communication;
using Microsoft.Rest;
using Xunit;

namespace Data.Tests
{
    public class CurbSenseTests
    {
        private static Tuple<int, string> Answer(int status, string body) => Tuple.Create(status, body);

        private sealed class LocalOptions : ServiceOptions
        {
        }

        [Fact]
        public async Task Discovery_finds_the_regions_of_the_feature_and_their_service_urls()
        {
            using (var server = new LocalServer((request, body) =>
                   request.Url.AbsolutePath == "/api/v1/regions"
                       ? Answer(200, "[{\"regionId\":\"eu\",\"regionName\":\"Europe\",\"featureIds\":[\"cpv\"]},{\"regionId\":\"us\",\"regionName\":\"America\",\"featureIds\":[\"other\"]}]")
                       : Answer(200, "[{\"endpointId\":\"PATG\",\"url\":\"https://patg.local\"},{\"endpointId\":\"STS\",\"url\":\"https://sts.local\"}]")))
            {
                CurbSenseApiConstants.Endpoint = server.Url;
                var proxy = new DiscoveryProxy(new LocalOptions());

                List<DeploymentRegion> regions = await proxy.GetRegionsAsync(FeatureId.CentralizedParkingValidation);
                ServiceUrls urls = await proxy.GetUrlsAsync("eu", FeatureId.CentralizedParkingValidation);

                Assert.Equal("eu", Assert.Single(regions).Id);
                Assert.Equal("https://patg.local", urls.PatrollerGatewayUrl);
                Assert.Equal("https://sts.local", urls.StsServiceUrl);
                Assert.Contains(server.Requests, r => r.Item1 == "GET /api/v1/regions/eu/endpoints?featureId=cpv");
                Assert.All(server.Requests, r => Assert.Null(r.Item2["x-functions-key"]));
            }
        }

        [Fact]
        public async Task Gateway_gets_the_cities_of_the_tenant_with_token_and_app_version()
        {
            using (var server = new LocalServer((request, body) => Answer(200, "[{\"id\":7,\"name\":\"Springfield\",\"color\":\"#fff\"}]")))
            using (var gateway = new PatrollerGateway(new Uri(server.Url), new TokenCredentials("token-1"), new HttpClientHandler()))
            {
                IList<CityModel> cities = await gateway.GetCitiesAsync("tenant-a");

                Assert.Equal(7L, Assert.Single(cities).Id);
                var request = Assert.Single(server.Requests);
                Assert.Equal("GET /api/v1/tenants/tenant-a/cities", request.Item1);
                Assert.Equal("Bearer token-1", request.Item2["Authorization"]);
                Assert.False(string.IsNullOrEmpty(request.Item2["X-App-Version"]));
            }
        }

        [Fact]
        public async Task Gateway_hands_back_a_refused_read_and_raises_an_authorization_failure()
        {
            var status = 400;
            using (var server = new LocalServer((request, body) => Answer(status, "{\"description\":\"bad plate\",\"statusCode\":\"400\"}")))
            using (var gateway = new PatrollerGateway(new Uri(server.Url), new TokenCredentials("token-1"), new HttpClientHandler()))
            {
                var read = new ReadModel { LicensePlateNumber = "ABC123" };
                using (HttpOperationResponse<ErrorModel> refused = await gateway.PostReadAsync("t", 7, "unit", read))
                {
                    Assert.Equal(HttpStatusCode.BadRequest, refused.Response.StatusCode);
                    Assert.Equal("bad plate", refused.Body.Description);
                }
                Assert.Contains("ABC123", server.Requests.Single().Item3);

                status = 401;
                var exception = await Assert.ThrowsAsync<HttpOperationException>(() => gateway.PostReadAsync("t", 7, "unit", read));
                Assert.Equal(HttpStatusCode.Unauthorized, exception.Response.StatusCode);
            }
        }

        [Fact]
        public async Task Log_off_revokes_both_tokens_at_the_discovered_revocation_endpoint()
        {
            string issuer = null;
            using (var server = new LocalServer((request, body) =>
                   request.Url.AbsolutePath.EndsWith("openid-configuration")
                       ? Answer(200, "{\"issuer\":\"" + issuer + "\",\"jwks_uri\":\"" + issuer + "/jwks\",\"authorization_endpoint\":\"" + issuer + "/authorize\",\"token_endpoint\":\"" + issuer + "/token\",\"revocation_endpoint\":\"" + issuer + "/revoke\"}")
                       : request.Url.AbsolutePath == "/jwks" ? Answer(200, "{\"keys\":[]}") : Answer(200, string.Empty)))
            {
                issuer = server.Url;
                var client = new OpenIdAuthenticationClient(new AuthenticationSettings(FeatureId.CentralizedParkingValidation, "eu", issuer), new TraceSource("test"));

                bool loggedOff = await client.LogOffAsync(new IdentityInfo("access-1", DateTime.UtcNow.AddHours(1), refreshToken: "refresh-1"));

                Assert.True(loggedOff);
                var revocations = server.Requests.Where(r => r.Item1 == "POST /revoke").Select(r => r.Item3).ToList();
                Assert.Equal(2, revocations.Count);
                Assert.Contains(revocations, b => b.Contains("token=access-1") && b.Contains("token_type_hint=access_token") && b.Contains("client_id=pct"));
                Assert.Contains(revocations, b => b.Contains("token=refresh-1") && b.Contains("token_type_hint=refresh_token"));
            }
        }

        [Fact]
        public async Task Refresh_refused_by_the_sts_reads_as_a_revoked_token()
        {
            string issuer = null;
            using (var server = new LocalServer((request, body) =>
                   request.Url.AbsolutePath.EndsWith("openid-configuration")
                       ? Answer(200, "{\"issuer\":\"" + issuer + "\",\"jwks_uri\":\"" + issuer + "/jwks\",\"authorization_endpoint\":\"" + issuer + "/authorize\",\"token_endpoint\":\"" + issuer + "/token\"}")
                       : request.Url.AbsolutePath == "/jwks" ? Answer(200, "{\"keys\":[]}") : Answer(400, "{\"error\":\"invalid_grant\"}")))
            {
                issuer = server.Url;
                var client = new OpenIdAuthenticationClient(new AuthenticationSettings(FeatureId.CentralizedParkingValidation, "eu", issuer), new TraceSource("test"));

                var result = await client.RefreshIdentityAsync(new IdentityInfo("access-1", DateTime.UtcNow.AddHours(1), refreshToken: "refresh-1"));

                Assert.True(result.IsError);
                Assert.Equal("TokenRevoked", result.Error);
                string tokenRequest = server.Requests.Single(r => r.Item1 == "POST /token").Item3;
                Assert.Contains("grant_type=refresh_token", tokenRequest);
                Assert.Contains("refresh_token=refresh-1", tokenRequest);
                Assert.Contains("client_id=pct", tokenRequest);
            }
        }

        [Fact]
        public void City_list_is_fetched_again_when_connected_right_after_a_disconnection()
        {
            var fetched = new TaskCompletionSource<bool>();
            using (var server = new LocalServer((request, body) => { fetched.TrySetResult(true); return Answer(200, "[{\"id\":7,\"name\":\"Springfield\"}]"); }))
            using (var gateway = new PatrollerGateway(new Uri(server.Url), new TokenCredentials("token-1"), new HttpClientHandler()))
            {
                // Built on this thread, whose dispatcher runs nothing posted to it.
                var selector = new CitySelector(gateway, new TraceSource("test")) { Loaded = true };
                var identity = new IdentityInfo("access-1", DateTime.UtcNow.AddHours(1), tenantId: "tenant-a");
                Action<ConnectionState> raise = state =>
                {
                    // Raised from another thread, as the authentication state raises it.
                    var thread = new Thread(() => selector.OnServiceStateChanged(this, new AuthenticationStateChangedEventArgs(
                        new AuthenticationInfo(identity, state, UserAuthenticationStatus.Authenticated, null))));
                    thread.Start();
                    thread.Join();
                };

                raise(ConnectionState.Disconnected);
                raise(ConnectionState.Connected);

                Assert.True(fetched.Task.Wait(10000));
                raise(ConnectionState.Disconnected);
            }
        }

        [Fact]
        public async Task Requeued_read_counts_as_an_error_until_another_read_succeeds()
        {
            using (var repository = new ReadUploadRepository(new TraceSource("test")))
            {
                Guid first = Guid.NewGuid(), second = Guid.NewGuid();
                repository.Add(first, CancellationToken.None);
                repository.Add(second, CancellationToken.None);

                ReadUploadItem failing = await repository.Take(CancellationToken.None);
                repository.RequeueItem(failing);
                Assert.Equal(new UploadProgress(2, 0, 0, 1), repository.Progress);

                ReadUploadItem next = await repository.Take(CancellationToken.None);
                Assert.Equal(second, next.ReadId);
                repository.SetItemAsProcessed(next);
                Assert.Equal(0, repository.ErrorWorkerCount);

                ReadUploadItem retried = await repository.Take(CancellationToken.None);
                Assert.Equal(first, retried.ReadId);
                Assert.False(retried.IsInErrorMode);
            }
        }
    }
}
