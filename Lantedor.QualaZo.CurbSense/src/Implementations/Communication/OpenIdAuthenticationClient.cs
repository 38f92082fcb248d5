/*
 * Signs a user on to an OpenID Connect token service, refreshes their tokens and revokes them on
 * log off, built on the IdentityModel OidcClient and token revocation helpers. Each public
 * operation wraps its work in BeginProcessing and EndProcessing, which count running calls on a
 * CountdownEvent that starts at one. Each operation also links the caller's token with a shared
 * cancellation source, so Dispose can cancel and then wait for everything in flight. The STS
 * address is read from the settings on every call. The revocation endpoint found in that server's
 * discovery document is cached together with the STS address it came from. One HTTP handler is
 * shared by every HttpClient created here, and it is only released when this client is disposed.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.QualaZo.Cloud.Infrastructure.Implementations.Http;
using Lantedor.QualaZo.Cloud.Infrastructure.Interfaces.Communication;
using Lantedor.QualaZo.Cloud.Infrastructure.ValueObjects.Communication;
using Lantedor.QualaZo.CurbSense.Constants;
using Lantedor.QualaZo.CurbSense.Enumerations;
using Lantedor.QualaZo.CurbSense.Interfaces;
using Lantedor.Collections.Generic;
using Lantedor.Threading.Tasks;
using IdentityModel;
using IdentityModel.Client;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;
using IdentityModel.OidcClient.Results;

namespace Lantedor.QualaZo.CurbSense.Implementations.Communication
{
    /// <summary>
    /// Implementation for <see cref="IAuthenticationClient" /> using OpenId.
    /// </summary>
    public class OpenIdAuthenticationClient : IAuthenticationClient, IDisposable
    {
        /// <summary>
        /// Client to use open id tokens revoke to log off the STS.
        /// </summary>
        internal class OpenIdTokenRevocationClient : IDisposable
        {
            /// <summary>
            /// Holds the endpoint, client id, secret and credential style; each revocation copies
            /// these into a new request together with the token and its type hint.
            /// </summary>
            private readonly TokenRevocationRequest m_request;

            /// <inheritdoc />
            public OpenIdTokenRevocationClient(string endpoint, string clientId, string clientSecret, HttpMessageHandler innerHttpMessageHandler)
            {
                // This HttpClient constructor overload disposes the handler along with the client,
                // so the shared handler relies on its DisposeEnabled flag to survive that.
                Client = new HttpClient(innerHttpMessageHandler);
                // PostBody sends the client id and secret as form fields in the request body
                // rather than in an authorization header.
                m_request = new TokenRevocationRequest { Address = endpoint, ClientId = clientId, ClientSecret = clientSecret, ClientCredentialStyle = ClientCredentialStyle.PostBody };
            }

            public HttpClient Client { get; }

            /// <summary>
            /// Access and refresh tokens differ only by the token type hint sent with the request.
            /// </summary>
            public Task<TokenRevocationResponse> RevokeAccessTokenAsync(string token, CancellationToken cancellationToken) => RevokeTokenAsync(token, OidcConstants.TokenTypes.AccessToken, cancellationToken);

            public Task<TokenRevocationResponse> RevokeRefreshTokenAsync(string token, CancellationToken cancellationToken) => RevokeTokenAsync(token, OidcConstants.TokenTypes.RefreshToken, cancellationToken);

            private Task<TokenRevocationResponse> RevokeTokenAsync(string token, string tokenTypeHint, CancellationToken cancellationToken)
            {
                // A new request is built on every call, so the access and refresh revocations can
                // run at the same time without sharing a Token field.
                return Client.RevokeTokenAsync(new TokenRevocationRequest { Address = m_request.Address, ClientId = m_request.ClientId, ClientSecret = m_request.ClientSecret, ClientCredentialStyle = m_request.ClientCredentialStyle, Token = token, TokenTypeHint = tokenTypeHint }, cancellationToken);
            }

            /// <inheritdoc />
            public void Dispose()
            {
                // Also calls Dispose on the handler passed to the constructor, which the shared
                // handler ignores while DisposeEnabled is false.
                Client?.Dispose();
            }
        }

        /// <summary>
        /// Open Id HTTP client handler for communicating with STS server.
        /// </summary>
        internal sealed class OpenIdHttpClientHandler : CloudHttpHandler
        {
            /// <summary>
            /// Gets or sets whether the disposing is enabled or not.
            /// </summary>
            public bool DisposeEnabled {
                // Stays false while the handler is shared by the HttpClient instances created per
                // operation; the owning client sets it to true just before its final Dispose.
                get; set;
            }

            /// <inheritdoc/>
            protected override void Dispose(bool disposing)
            {
                //Comply with c# dispose pattern.
                if (disposing && !DisposeEnabled)
                {
                    // Explicit disposal, such as from an HttpClient that was handed this handler,
                    // is ignored while disabled, so later requests can still use it; the finalizer
                    // path with disposing false still reaches the base.
                    return;
                }
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Open Id client with support for clean when set as resource using.
        /// </summary>
        internal sealed class OpenIdClient : OidcClient, IDisposable
        {
            internal OpenIdClient(OidcClientOptions options)
                : base(options)
            {
            }

            /// <summary>
            /// Releases the browser held in the options when it implements IDisposable; a null
            /// browser, as returned by CreateNullBrowser, passes through the null checks.
            /// </summary>
            public void Dispose()
            {
                IBrowser browser = this.Options?.Browser;
                (browser as IDisposable)?.Dispose();
            }
        }

        /// <summary>
        /// HTTP statuses after which AnalyzeResponse logs an error but still counts the revocation
        /// as done; any other HTTP failure counts as not done.
        /// </summary>
        private static readonly HttpStatusCode[] UnrecoverableRevokeTokenErrors =
        {
            HttpStatusCode.ExpectationFailed,
            HttpStatusCode.HttpVersionNotSupported,
            HttpStatusCode.MethodNotAllowed,
            HttpStatusCode.MovedPermanently,
            HttpStatusCode.UpgradeRequired,
            HttpStatusCode.SwitchingProtocols,
            HttpStatusCode.BadRequest,
            HttpStatusCode.LengthRequired,
            HttpStatusCode.ExpectationFailed,
            HttpStatusCode.NotAcceptable,
            HttpStatusCode.RequestUriTooLong,
            HttpStatusCode.Unauthorized
        };

        /// <summary>
        /// Called once per created client with the logger and operation; it may return null.
        /// </summary>
        private readonly Func<TraceSource, AuthenticationOperation, IBrowser> m_browserCreator;
        /// <summary>
        /// Set by the first Dispose(true); BeginProcessing checks it to refuse new operations.
        /// </summary>
        private bool m_disposed;
        /// <summary>
        /// Linked into every operation's token and cancelled by StopBackgroundProcessing, so
        /// disposal aborts calls in progress.
        /// </summary>
        private readonly CancellationTokenSource m_cancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Shared backchannel handler for discovery, log on, refresh and revocation requests.
        /// </summary>
        private readonly OpenIdHttpClientHandler m_httpClientHandler = new OpenIdHttpClientHandler();
        /// <summary>
        /// The initial count of one stands for the client itself; each operation adds one and
        /// signals on exit, and StopBackgroundProcessing removes the initial one so the counter
        /// reaches zero only when no operation is running.
        /// </summary>
        private readonly CountdownEvent m_RunningCounter = new CountdownEvent(1);
        private readonly IAuthenticationSettings m_settings;
        /// <summary>
        /// Discovery data from the last log on; CreateClientAsync reuses it only when its issuer
        /// name equals the current STS URL.
        /// </summary>
        private ProviderInformation m_providerInformation;
        /// <summary>
        /// Lets repeated failures to read the STS URL log a warning only once, until a success
        /// clears it.
        /// </summary>
        private bool m_stsErrorLogged;
        /// <summary>
        /// Cached revocation endpoint; an empty value means discovery has not yet run.
        /// </summary>
        private string m_logOffUrl = "";
        /// <summary>
        /// STS URL the cached endpoint was discovered from; a different current URL forces a new
        /// discovery.
        /// </summary>
        private string m_logOffStsUrl;

        ///<inheritdoc/>
        public TraceSource Logger { get; }

        /// <summary>
        /// Gets or sets the maximum wait before abandoning the shutdown of background tasks.
        /// </summary>
        public TimeSpan StopTimeout { get; set; } = AuthenticationConstants.StopBackgroundProcessingTimeout;

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenIdAuthenticationClient" /> class.
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="logger">The trace logger to use.</param>
        public OpenIdAuthenticationClient(IAuthenticationSettings settings, TraceSource logger)
            : this(settings, logger, CreateNullBrowser)
        {
        }

        /// <summary>
        /// The arguments are checked in the order browser creator, settings, logger, and the first
        /// null one raises ArgumentNullException.
        /// </summary>
        public OpenIdAuthenticationClient(IAuthenticationSettings settings, TraceSource logger, Func<TraceSource, AuthenticationOperation, IBrowser> browserCreator)
        {
            m_browserCreator = browserCreator ?? throw new ArgumentNullException(nameof(browserCreator));
            m_settings = settings ?? throw new ArgumentNullException(nameof(settings));
            Logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        // Public implementation of Dispose pattern callable by consumers.
        public void Dispose()
        {
            // Only the disposing path does any work, since the protected overload ignores calls
            // with disposing false.
            Dispose(true);
        }

        /// <summary>
        /// Cancel-and-wait runs only on the first call. The token source, counter and handler are
        /// disposed on every call with disposing true once no operation is still running.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!m_disposed)
                {
                    m_disposed = true;
                    StopBackgroundProcessing();
                }

                // If an operation is still counted, for example because StopTimeout elapsed, the
                // resources are kept and a later Dispose call tries again to release them.
                if (!m_RunningCounter.IsSet)
                {
                    return;
                }

                m_cancellationTokenSource.Dispose();
                m_RunningCounter.Dispose();
                // Enabling disposal first lets the handler's override reach the base Dispose.
                m_httpClientHandler.DisposeEnabled = true;
                m_httpClientHandler.Dispose();
            }
        }

        /// <summary>
        /// Creates a null browser to allow logging when no UI is available.
        /// </summary>
        public static IBrowser CreateNullBrowser(TraceSource logger, AuthenticationOperation operation)
        {
            // The level is checked first so the message is only formatted when verbose tracing is
            // on.
            if (logger.Switch.ShouldTrace(TraceEventType.Verbose))
            {
                logger.TraceEvent(TraceEventType.Verbose, 0, $"Open ID client: null browser created for operation {operation}.");
            }

            return null;
        }

        /// <inheritdoc />
        public async Task<bool> LogOffAsync(IdentityInfo identity, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The argument is checked before the operation is counted, so a null identity does not
            // require EndProcessing.
            Guard.ArgumentNotNull(identity, nameof(identity));

            // This throws ObjectDisposedException after disposal; because it runs before the try
            // block, no count is left to signal.
            BeginProcessing();
            try
            {
                // The linked token is cancelled when either the caller's token or the client's own
                // source is cancelled.
                using (var temporaryTokenSource = CancellationTokenSource.CreateLinkedTokenSource(m_cancellationTokenSource.Token, cancellationToken))
                {
                    cancellationToken = temporaryTokenSource.Token;
                    // Declared outside the inner try so both catch blocks can include the URL in
                    // their messages; it stays empty if discovery fails.
                    string logOffUrl = string.Empty;
                    try
                    {
                        // Uses the cached endpoint when it belongs to the current STS URL;
                        // otherwise it runs discovery. A discovery failure throws a plain
                        // Exception, which neither catch block below handles.
                        logOffUrl = await GetLogOffUrlAsync(cancellationToken).ConfigureAwait(false);
                        if (string.IsNullOrEmpty(logOffUrl))
                        {
                            Logger.TraceEvent(TraceEventType.Error, 0, "STS log off skipped because there is not revocation URL available");
                            // With no endpoint to call, the log off is reported as successful.
                            return true;
                        }
                       Logger.TraceEvent(TraceEventType.Information, 0, "Trying STS log off to '" + logOffUrl + "' for client '" + m_settings.ClientId + "' with scope '" + m_settings.Scope + "'");

                        // An empty client secret is sent. The client wraps the shared handler,
                        // which ignores the disposal at the end of this block.
                        using (var client = new OpenIdTokenRevocationClient(logOffUrl, m_settings.ClientId, string.Empty, m_httpClientHandler))
                        {
                            // Both requests are started before anything is awaited, so the two
                            // revocations run concurrently.
                            var accessTokenTask = client.RevokeAccessTokenAsync(identity.AccessToken, cancellationToken);
                            var refreshTokenTask = client.RevokeRefreshTokenAsync(identity.RefreshToken, cancellationToken);

                            await Task.WhenAll(accessTokenTask, refreshTokenTask).ConfigureAwait(false);

                            // Both tasks are complete after WhenAll, so reading Result returns at
                            // once.
                            var accessTokenResponse = accessTokenTask.Result;
                            var refreshTokenResponse = refreshTokenTask.Result;

                            var accessTokenDone = AnalyzeResponse(accessTokenResponse, "AccessToken");
                            var refreshTokenDone = AnalyzeResponse(refreshTokenResponse, "RefreshToken");

                            // True only when AnalyzeResponse counts both tokens as done.
                            return accessTokenDone && refreshTokenDone;
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        Logger.TraceEvent(TraceEventType.Verbose, 0, "STS log off to '" + logOffUrl + "' canceled.");
                        throw;
                    }
                    catch (InvalidOperationException error)
                    {
                        Logger.TraceEvent(TraceEventType.Verbose, 0, "STS log off to '" + logOffUrl + "' threw an exception: " + error.Message);
                        throw;
                    }
                }
            }
            finally
            {
                EndProcessing();
            }
        }

        /// <inheritdoc />
        public async Task<LoginResult> LogOnAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            BeginProcessing();
            try
            {
                using (var temporaryTokenSource = CancellationTokenSource.CreateLinkedTokenSource(m_cancellationTokenSource.Token, cancellationToken))
                {
                    cancellationToken = temporaryTokenSource.Token;
                    // Passing true logs every failure to read the STS URL as a warning.
                    // ConfigureAwait(true) resumes on the captured synchronization context.
                    using (var context = await CreateClientAsync(true, AuthenticationOperation.LogOn, cancellationToken).ConfigureAwait(true))
                    {
                        Logger.TraceEvent(TraceEventType.Information, 0, "Trying STS log on to '" + context.Options.Authority + "' for client '" + context.Options.ClientId + "' with scope '" + context.Options.Scope + "'");
                        try
                        {
                            LoginResult result = await context.LoginAsync().WithCancellation(cancellationToken).ConfigureAwait(true);
                            if (result.IsError)
                            {
                                Logger.TraceEvent(TraceEventType.Warning, 0, $"STS log on to '{context.Options.Authority}' failed with error '{result.Error} ");
                            }
                            else
                            {
                                Logger.TraceEvent(TraceEventType.Information, 0, $"STS log on to '{context.Options.Authority}' returns token that expires at {result.AccessTokenExpiration} with log on time at {result.AuthenticationTime}");
                            }
                            // Keeps the discovery data, even after a failed result, so later
                            // clients for the same issuer can reuse it; a null value leaves the
                            // earlier one in place.
                            m_providerInformation = context.Options.ProviderInformation ?? m_providerInformation;
                            return result;
                        }
                        catch (OperationCanceledException)
                        {
                            // If the linked token was cancelled, by the caller or by Dispose, the
                            // exception is rethrown; any other cancellation is returned as a
                            // LoginResult with the error "Canceled".
                            if (cancellationToken.IsCancellationRequested)
                            {
                                Logger.TraceEvent(TraceEventType.Verbose, 0, "STS log on to '" + context.Options.Authority + "' canceled.");
                                throw;
                            }
                            Logger.TraceEvent(TraceEventType.Information, 0, "STS log on to '" + context.Options.Authority + "' canceled by the user");
                            return new LoginResult("Canceled");
                        }
                        catch (InvalidOperationException error)
                        {
                            Logger.TraceEvent(TraceEventType.Warning, 0, "STS log on to '" + context.Options.Authority + "' threw an exception: " + error.Message);
                            throw;
                        }
                    }
                }
            }
            finally
            {
                EndProcessing();
            }
        }

        /// <inheritdoc />
        public async Task<RefreshTokenResult> RefreshIdentityAsync(IdentityInfo identity, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Both tokens must be non-empty before the operation is counted.
            Guard.ArgumentNotNull(identity, nameof(identity));
            Guard.ArgumentNotNullOrEmptyString(identity.RefreshToken, nameof(identity.RefreshToken));
            Guard.ArgumentNotNullOrEmptyString(identity.AccessToken, nameof(identity.AccessToken));
            BeginProcessing();
            try
            {
                using (var temporaryTokenSource = CancellationTokenSource.CreateLinkedTokenSource(m_cancellationTokenSource.Token, cancellationToken))
                {
                    cancellationToken = temporaryTokenSource.Token;
                    // Passing false means repeated failures to read the STS URL log a warning only
                    // once.
                    using (var context = await CreateClientAsync(false, AuthenticationOperation.Refresh, cancellationToken).ConfigureAwait(false))
                    {
                        try
                        {
                            var result = await context.RefreshTokenAsync(identity.RefreshToken)
                                                      .WithCancellation(cancellationToken)
                                                      .ConfigureAwait(false);
                            if (result.IsError)
                            {
                                Logger.TraceEvent(TraceEventType.Warning, 0, $"STS token refresh to '{context.Options.Authority}' failed with error '{result.Error} ");
                                // The OAuth invalid_grant error, compared case-insensitively, is
                                // passed to callers as "TokenRevoked".
                                if (string.Equals(result.Error, "invalid_grant", StringComparison.OrdinalIgnoreCase))
                                {
                                    result.Error = "TokenRevoked";
                                }
                            }
                            else
                            {
                                // ExpiresIn is in seconds.
                                Logger.TraceEvent(TraceEventType.Verbose, 0, $"STS token refresh to '{context.Options.Authority}' returns token that expires in {result.ExpiresIn} seconds.");
                            }
                            return result;
                        }
                        catch (OperationCanceledException)
                        {
                            Logger.TraceEvent(TraceEventType.Verbose, 0, "STS token to '" + context.Options.Authority + "' canceled.");
                            throw;
                        }
                        catch (InvalidOperationException error)
                        {
                            Logger.TraceEvent(TraceEventType.Warning, 0, "STS token refresh to '" + context.Options.Authority + "' threw an exception: " + error.Message);
                            throw;
                        }
                    }
                }
            }
            finally
            {
                EndProcessing();
            }
        }

        /// <summary>
        /// Returns whether the token can be treated as revoked. For example, an Http error with
        /// status 400 BadRequest is in the list, so it logs an error and returns true; 503
        /// ServiceUnavailable is not, so it logs a warning and returns false. Protocol and policy
        /// errors return true; exceptions and other types return false.
        /// </summary>
        private bool AnalyzeResponse(TokenRevocationResponse response, string tokenName)
        {
            if (response.IsError)
            {
                switch (response.ErrorType)
                {
                    case ResponseErrorType.Protocol:
                    case ResponseErrorType.PolicyViolation:
                        Logger.TraceEvent(TraceEventType.Error, 0, "STS token revocation of '" + tokenName + "' failed with unexpected error: " + response.Error);
                        return true;

                    case ResponseErrorType.Http:
                        // A non-negative index means the status is in the list above.
                        if (UnrecoverableRevokeTokenErrors.IndexOf(response.HttpStatusCode) >= 0)
                        {
                            Logger.TraceEvent(TraceEventType.Error, 0, $"STS token revocation of '{tokenName}' failed with unexpected HTTP error: {response.Error}[{response.HttpStatusCode}]");
                            return true;
                        }
                        else
                        {
                            Logger.TraceEvent(TraceEventType.Warning, 0, $"STS token revocation of '{tokenName}' failed with HTTP error: {response.Error}[{response.HttpStatusCode}]");
                            return false;
                        }
                    case ResponseErrorType.Exception:
                        Logger.TraceEvent(TraceEventType.Warning, 0, "STS token revocation of '" + tokenName + "' failed with error: " + response.Error);
                        // Exception details are only written when verbose tracing is enabled.
                        if (Logger.Switch.ShouldTrace(TraceEventType.Verbose))
                        {
                            Logger.TraceEvent(TraceEventType.Verbose, 0, $"Exception details: {response.Exception}");
                        }
                        return false;
                    default:
                        Logger.TraceEvent(TraceEventType.Warning, 0, "STS token revocation of '" + tokenName + "' failed with error: " + response.Error);
                        return false;

                }
            }

            Logger.TraceInformation("STS token '" + tokenName + "' revoked successfully.");
            return true;
        }

        /// <summary>
        /// CallerMemberName fills in the name of the public method for the trace message.
        /// </summary>
        private void BeginProcessing([CallerMemberName] string memberName = "")
        {
            // Checked before AddCount so no new operation is counted once disposal has started.
            if (m_disposed)
            {
                throw new ObjectDisposedException(nameof(OpenIdAuthenticationClient));
            }

            m_RunningCounter.AddCount();

            Logger.TraceEvent(TraceEventType.Verbose, 0, $"Open Id authentication client starts processing of '{memberName}'");
        }

        private async Task<OpenIdClient> CreateClientAsync(bool forceLoggingOnError, AuthenticationOperation operation, CancellationToken cancellationToken)
        {
            // Reads the STS URL before the cancellation check; this call can throw, and it logs
            // according to forceLoggingOnError.
            string stsUrl = GetStsUrl(forceLoggingOnError);

            cancellationToken.ThrowIfCancellationRequested();

            // Created before the try block so it can be released if any later step throws; once
            // the OpenIdClient is returned, its Dispose releases the browser.
            IBrowser browser = m_browserCreator(Logger, operation);

            try
            {
                // The revocation endpoint is fetched once per STS URL and cached. A discovery failure throws
                // and aborts client creation.
                if (string.IsNullOrEmpty(m_logOffUrl) || m_logOffStsUrl != stsUrl)
                {
                    // Log on resumes on the captured context, while refresh does not.
                    var logOffUrl = await GetLogOffUrlAsync(stsUrl, cancellationToken).ConfigureAwait(operation == AuthenticationOperation.LogOn);
                    m_logOffUrl = logOffUrl;
                    // Stored together with the endpoint so the cache is tied to this STS URL.
                    m_logOffStsUrl = stsUrl;
                }

                var options = new OidcClientOptions
                {
                    Authority = stsUrl,
                    ClientId = m_settings.ClientId,
                    Scope = m_settings.Scope,
                    RedirectUri = m_settings.RedirectUri,
                    Browser = browser,
                    BackchannelHandler = m_httpClientHandler
                };

                // A local copy, so the issuer check and the assignment use the same object.
                var lastProviderInformation = m_providerInformation;
                if (lastProviderInformation?.IssuerName == stsUrl)
                {
                    // When issuer names differ, ProviderInformation is left unset in the options.
                    options.ProviderInformation = lastProviderInformation;
                }
                options.TokenClientCredentialStyle = ClientCredentialStyle.PostBody;
                // The caller owns the returned client and disposes it with a using block.
                return new OpenIdClient(options);
            }
            catch (Exception)
            {
                (browser as IDisposable)?.Dispose();
                // Rethrows the original exception after the browser has been released.
                throw;
            }
        }

        private void EndProcessing([CallerMemberName] string memberName = "")
        {
            // Pairs with AddCount in BeginProcessing; it must run exactly once per counted
            // operation.
            m_RunningCounter.Signal();
            Logger.TraceEvent(TraceEventType.Verbose, 0, $"Open Id authentication client ends processing of '{memberName}'");
        }

        private async Task<string> GetLogOffUrlAsync(string stsUrl, CancellationToken cancellationToken)
        {
            // Passing false keeps the shared handler open when this HttpClient is disposed.
            using (var client = new HttpClient(m_httpClientHandler, false))
            {
                var response = await client.GetDiscoveryDocumentAsync(stsUrl, cancellationToken).ConfigureAwait(false);
                if (response.IsError)
                {
                    throw new Exception("Querying the log off URL to '" + stsUrl + "' failed with error: " + response.Error + ".");
                }

                // Can be null or empty if the discovery document has no revocation endpoint;
                // LogOffAsync checks for this.
                return response.RevocationEndpoint;
            }
        }

        /// <summary>
        /// Resolves the STS URL without forced error logging and applies the same cache rule as
        /// CreateClientAsync.
        /// </summary>
        private async Task<string> GetLogOffUrlAsync(CancellationToken cancellationToken)
        {
            var stsUrl = GetStsUrl(false);
            if (string.IsNullOrEmpty(m_logOffUrl) || m_logOffStsUrl != stsUrl)
            {
                m_logOffUrl = await GetLogOffUrlAsync(stsUrl, cancellationToken).ConfigureAwait(false);
                m_logOffStsUrl = stsUrl;
            }

            return m_logOffUrl;
        }

        /// <summary>
        /// Example with forceErrorLogging false: the first failure logs a warning and sets
        /// m_stsErrorLogged, the second logs only at verbose level, and a success clears the flag.
        /// With true, every failure warns and the flag is cleared, so the next unforced failure
        /// warns again.
        /// </summary>
        private string GetStsUrl(bool forceErrorLogging)
        {
            try
            {
                Logger.TraceEvent(TraceEventType.Verbose, 0, "Querying STS URL");
                string endpoint = m_settings.GetStsUrl();
                m_stsErrorLogged = false;
                Logger.TraceEvent(TraceEventType.Verbose, 0, "STS URL: {0}", endpoint);
                return endpoint;
            }
            catch (OperationCanceledException)
            {
                Logger.TraceEvent(TraceEventType.Verbose, 0, "Retrieval of STS URL canceled.");
                throw;
            }
            catch (Exception error)
            {
                // The non-short-circuit operator evaluates both operands, which gives the same
                // result as ||.
                if (!m_stsErrorLogged | forceErrorLogging)
                {
                    m_stsErrorLogged = !forceErrorLogging;
                    Logger.TraceEvent(TraceEventType.Warning, 0, "Cannot get the STS URL: " + error.Message + ".");
                }
                else if (Logger.Switch.ShouldTrace(TraceEventType.Verbose))
                {
                    Logger.TraceEvent(TraceEventType.Verbose, 0, "Cannot get the STS URL: " + error.Message + ".");
                }
                throw;
            }
        }

        /// <summary>
        /// Cancels running operations, removes the client's own count, then waits up to StopTimeout
        /// for the rest to signal; a timeout only logs a warning.
        /// </summary>
        private void StopBackgroundProcessing()
        {
            try
            {
                m_cancellationTokenSource.Cancel();
                m_RunningCounter.Signal();
                if (!m_RunningCounter.Wait(StopTimeout))
                {
                    Logger?.TraceEvent(TraceEventType.Warning, 0, $"Open Id client failed to stop background processing in timely fashion: {StopTimeout}");
                }
            }
            catch (Exception error)
            {
                // A failing logger must not let an exception escape from Dispose.
                try
                {
                    Logger?.TraceEvent(TraceEventType.Error, 0, "Error while stopping background processing in Open Id client: " + error.Message);
                }
                catch //Exception in an exception simply go unnoticed.
                {
                }
            }
        }
    }
}
