using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Results;
using Lantedor.QualaZo.Cloud.Infrastructure.Constants;
using Lantedor.QualaZo.Cloud.Infrastructure.Enumerations;
using Lantedor.QualaZo.Cloud.Infrastructure.Exceptions;
using Lantedor.QualaZo.Cloud.Infrastructure.Extensions;
using Lantedor.QualaZo.Cloud.Infrastructure.Implementations.Communication;
using Lantedor.QualaZo.Cloud.Infrastructure.Implementations.Http;
using Lantedor.QualaZo.Cloud.Infrastructure.Interfaces.Communication;
using Lantedor.QualaZo.Cloud.Infrastructure.ValueObjects.Communication;
using Lantedor.QualaZo.Common.Infrastructure.Enumerations;
using Lantedor.QualaZo.Common.Infrastructure.ValueObjects.Communication;
using Xunit;

namespace Lantedor.QualaZo.Infrastructure.Tests
{
    public class AuthenticationTests
    {
        private sealed class Messages : IAuthenticationStateDiagnosticMessages
        {
            public string ServiceName => "Cloud";
            public string StateConnected => "connected";
            public string StateDisconnected => "disconnected";
            public string StateError => "error";
            public string StateExpired => "expired";
        }

        private sealed class TokenLoginResult : LoginResult
        {
            private readonly DateTime m_expiration;
            private readonly Claim[] m_claims;

            public TokenLoginResult(DateTime expiration, params Claim[] claims)
            {
                m_expiration = expiration;
                m_claims = claims;
            }

            public override string AccessToken => "access-1";
            public override string RefreshToken => "refresh-1";
            public override DateTime AccessTokenExpiration => m_expiration;
            public override ClaimsPrincipal User => new ClaimsPrincipal(new ClaimsIdentity(m_claims));
        }

        private sealed class TokenRefreshResult : RefreshTokenResult
        {
            public override string AccessToken => "access-2";
            public override string RefreshToken => "refresh-2";
            public override int ExpiresIn => 3600;
        }

        /// <summary>Test double of the sign-in client (the real one talks to the STS through a browser).</summary>
        private sealed class FakeClient : IAuthenticationClient
        {
            public Func<LoginResult> LogOn = () => new TokenLoginResult(DateTime.UtcNow.AddHours(1));
            public Func<RefreshTokenResult> Refresh = () => new TokenRefreshResult();
            public int RefreshCalls;
            public readonly TaskCompletionSource<IdentityInfo> LoggedOff = new TaskCompletionSource<IdentityInfo>();

            public int LogOffFailures;

            public Task<bool> LogOffAsync(IdentityInfo identity, CancellationToken cancellationToken = default)
            {
                if (LogOffFailures-- > 0)
                {
                    throw new TimeoutException("STS not reachable");
                }

                LoggedOff.TrySetResult(identity);
                return Task.FromResult(true);
            }

            public Task<LoginResult> LogOnAsync(CancellationToken cancellationToken = default) => Task.FromResult(LogOn());

            public Task<RefreshTokenResult> RefreshIdentityAsync(IdentityInfo identity, CancellationToken cancellationToken = default)
            {
                RefreshCalls++;
                return Task.FromResult(Refresh());
            }

            public void Dispose()
            {
            }
        }

        private static readonly TraceSource Log = new TraceSource("AuthenticationTests");

        private static AuthenticationState NewState() => new AuthenticationState(Log, new AuthenticationStateDiagnosticProvider(new Messages()));

        private static Claim Feature(CloudFeatures feature) => new Claim(KnownClaims.Feature, feature.ToString());

        private static async Task<AuthenticationService> LoggedOnService(FakeClient client, DateTime expiration)
        {
            client.LogOn = () => new TokenLoginResult(expiration, new Claim(KnownClaims.TenantId, "tenant"), Feature(CloudFeatures.Cpv));
            var service = new AuthenticationService(NewState(), client, Log);
            Assert.False((await service.LogOnAsync()).IsError);
            return service;
        }

        [Fact]
        public async Task LogOn_is_refused_for_a_missing_feature_and_accepted_with_it()
        {
            var client = new FakeClient { LogOn = () => new TokenLoginResult(DateTime.UtcNow.AddHours(1), new Claim(KnownClaims.TenantId, "tenant"), Feature(CloudFeatures.Cpv)) };
            var service = new AuthenticationService(NewState(), client, Log);

            var refused = await service.LogOnAsync(new[] { CloudFeatures.PatrollerDataSharing });
            Assert.Equal(AuthenticationConstants.FeatureMissing, refused.Error);
            Assert.Null(service.State.Identity);

            var accepted = await service.LogOnAsync(new[] { CloudFeatures.Cpv });
            Assert.False(accepted.IsError);
            Assert.Equal("tenant", service.State.TenantId);
            Assert.Equal(ConnectionState.Connected, service.State.ConnectionState);
        }

        [Fact]
        public async Task A_token_about_to_expire_is_refreshed_and_a_valid_one_is_kept()
        {
            var client = new FakeClient();
            var service = await LoggedOnService(client, DateTime.UtcNow.AddMinutes(3));

            var kept = await service.GetOrRefreshIdentityAsync(TimeSpan.FromMinutes(1));
            Assert.Equal("access-1", kept.IdentityInfo.AccessToken);
            Assert.Equal(0, client.RefreshCalls);

            var refreshed = await service.GetOrRefreshIdentityAsync(TimeSpan.FromMinutes(5));
            Assert.Equal(1, client.RefreshCalls);
            Assert.Equal("access-2", refreshed.IdentityInfo.AccessToken);
            Assert.Equal("tenant", service.State.Identity.TenantId);
        }

        [Fact]
        public async Task A_revoked_token_clears_the_identity_while_other_refresh_errors_keep_it()
        {
            var client = new FakeClient { Refresh = () => new RefreshTokenResult { Error = "invalid_grant" } };
            var service = await LoggedOnService(client, DateTime.UtcNow.AddHours(1));

            var failed = await service.RefreshIdentityAsync();
            Assert.Equal("invalid_grant", failed.Error);
            Assert.Equal("access-1", service.State.Identity.AccessToken);

            client.Refresh = () => new RefreshTokenResult { Error = AuthenticationConstants.TokenRevokedErrorMessage };
            var revoked = await service.RefreshIdentityAsync();
            Assert.Null(revoked.IdentityInfo);
            Assert.Null(service.State.Identity);
            Assert.Equal(UserAuthenticationStatus.Unauthenticated, service.State.UserAuthenticationStatus);
        }

        [Fact]
        public async Task LogOff_clears_the_identity_at_once_and_retries_the_remote_log_off_in_the_background()
        {
            var client = new FakeClient { LogOffFailures = 1 };
            var service = await LoggedOnService(client, DateTime.UtcNow.AddHours(1));

            Assert.True(await service.LogOffAsync());
            Assert.Null(service.State.Identity);
            Assert.True(service.HasPendingLogOffTasks);

            // The first attempt fails; the retry follows 5 s later.
            var loggedOff = await Task.WhenAny(client.LoggedOff.Task, Task.Delay(15000));
            Assert.Same(client.LoggedOff.Task, loggedOff);
            Assert.Equal("access-1", client.LoggedOff.Task.Result.AccessToken);
            Assert.False(await service.LogOffAsync());
        }

        [Fact]
        public async Task A_call_from_a_state_event_handler_is_rejected_as_reentrant()
        {
            var client = new FakeClient();
            var state = NewState();
            var service = new AuthenticationService(state, client, Log);
            Exception reentrant = null;
            state.StateChanged += (s, e) => reentrant = Record.Exception(() => service.RefreshIdentityAsync().Wait(2000));

            await service.LogOnAsync();

            Assert.IsType<InvalidOperationException>(Assert.IsType<AggregateException>(reentrant).InnerException);
        }

        [Fact]
        public void State_machine_follows_its_transition_rules_and_raises_its_events()
        {
            var state = NewState();
            var events = new List<string>();
            state.StateChanged += (s, e) => throw new InvalidOperationException("a failing subscriber");
            state.StateChanged += (s, e) => events.Add("state:" + e.ConnectionState);
            state.UserAuthenticationStatusChanged += (s, e) => events.Add("user");
            state.DiagnosticStateChanged += (s, e) => events.Add("diagnostic:" + e.Data.State);

            // Connected needs an authenticated user.
            state.SetConnectionState(ConnectionState.Connected, null);
            Assert.Equal(ConnectionState.Disconnected, state.ConnectionState);
            Assert.Empty(events);

            state.SetIdentityInfo(new IdentityInfo("token", DateTime.UtcNow.AddHours(1)), null);
            Assert.Equal(new[] { "state:Connected", "user", "diagnostic:Ok" }, events);

            // Expired keeps the identity and cannot go straight back to Connected.
            state.SetConnectionState(ConnectionState.Expired, null);
            state.SetConnectionState(ConnectionState.Connected, null);
            Assert.Equal(ConnectionState.Expired, state.ConnectionState);
            Assert.Equal(UserAuthenticationStatus.Expired, state.UserAuthenticationStatus);
            Assert.NotNull(state.Identity);

            // Disconnected drops the identity with the user status.
            state.SetConnectionState(ConnectionState.Disconnected, null);
            Assert.Null(state.Identity);
            Assert.Equal(UserAuthenticationStatus.Unauthenticated, state.UserAuthenticationStatus);

            // An identity already expired is stored as Expired.
            state.SetIdentityInfo(new IdentityInfo("token", DateTime.UtcNow.AddMinutes(-1)), null);
            Assert.Equal(ConnectionState.Expired, state.ConnectionState);
        }

        [Fact]
        public void Diagnostic_line_maps_each_connection_state_and_appends_the_error()
        {
            var provider = new AuthenticationStateDiagnosticProvider(new Messages());
            Diagnostic Line(ConnectionState connection, string error) =>
                provider.GetDiagnostic(new AuthenticationInfo(null, connection, UserAuthenticationStatus.Unauthenticated, error));

            Assert.Equal(DiagnosticState.Ok, Line(ConnectionState.Connected, "").State);
            Assert.Equal(DiagnosticState.Working, Line(ConnectionState.Expired, "").State);
            var failed = Line(ConnectionState.Error, "Timeout");
            Assert.Equal(DiagnosticState.Failed, failed.State);
            Assert.Equal("Cloud", failed.Category);
            Assert.Equal("error Timeout", failed.Message);
        }

        [Fact]
        public async Task Token_provider_gives_a_bearer_header_and_turns_errors_into_exceptions()
        {
            var client = new FakeClient();
            var service = await LoggedOnService(client, DateTime.UtcNow.AddHours(1));

            var header = await new AccessTokenProvider(service).GetAuthenticationHeaderAsync(CancellationToken.None);
            Assert.Equal("Bearer access-1", header.ToString());

            await service.LogOffAsync();
            await Assert.ThrowsAsync<InvalidCredentialException>(() => new AccessTokenProvider(service).GetAuthenticationHeaderAsync(CancellationToken.None));

            Assert.IsType<TokenExpiredException>(new AuthenticateResult(null, AuthenticationConstants.ExpiredErrorMessage).CreateAuthenticationException());
            Assert.IsType<OperationCanceledException>(new AuthenticateResult(null, AuthenticationConstants.UserCanceled).CreateAuthenticationException());
            Assert.IsType<AuthenticationException>(AuthenticateResult.FeatureMissingResult.CreateAuthenticationException());
        }
    

        [Fact]
        public async Task Http_handler_leaves_a_cancellation_by_the_caller_as_a_cancellation()
        {
            // A local server that accepts the connection and never answers.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var port = ((IPEndPoint)listener.LocalEndpoint).Port;
                using (var client = new HttpClient(new CloudHttpHandler()))
                using (var cancellation = new CancellationTokenSource(300))
                {
                    var exception = await Record.ExceptionAsync(() => client.GetAsync($"http://127.0.0.1:{port}/", cancellation.Token));
                    Assert.IsAssignableFrom<OperationCanceledException>(exception);
                }
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
