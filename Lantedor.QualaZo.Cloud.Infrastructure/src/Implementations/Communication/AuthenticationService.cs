/*
 * Serializes log-on, identity refresh and log-off against an external authentication client, and
 * stores each outcome in the injected authentication state. Each public operation takes the
 * single-entry m_lock, reads the current identity under m_notificationsLock, calls the client, and
 * then passes the new identity to UpdateIdentity, which releases m_lock before writing State.
 * Log-on and refresh link their cancellation to a shared ongoing-request source, which LogOffAsync
 * cancels so it can pre-empt them. The remote log-off runs as a background task with timed
 * retries, and that task is tracked in m_logOffRequests. Calls made back into the service from the
 * thread that is writing State are rejected with InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.QualaZo.Cloud.Infrastructure.Interfaces.Communication;
using Lantedor.QualaZo.Cloud.Infrastructure.ValueObjects.Communication;
using Lantedor.QualaZo.Common.Infrastructure.Extensions.Threading;
using Lantedor.QualaZo.Common.Infrastructure.Interfaces.Threading;
using Lantedor.QualaZo.Cloud.Infrastructure.Enumerations;

namespace Lantedor.QualaZo.Cloud.Infrastructure.Implementations.Communication
{
    /// <summary>
    /// Provide communication with external authentication service.
    /// </summary>
    public class AuthenticationService : IAuthenticationService, IDisposable
    {
        /// <summary>
        /// Waits between remote log-off attempts, indexed by the retry count and capped at the last
        /// entry, so every attempt after the fourth failure waits 60 seconds.
        /// </summary>
        private static readonly TimeSpan[] RetryDelays = {
            TimeSpan.FromSeconds(5),
            TimeSpan.FromSeconds(10),
            TimeSpan.FromSeconds(30),
            TimeSpan.FromSeconds(60)
        };

        /// <summary>
        /// Guards reading, replacing and nulling m_ongoingRequestCancellationTokenSource in
        /// GetOrCreateOngoingCancellationTokenSource and LogOffAsync.
        /// </summary>
        private readonly object m_cancellationTokenLock = new object();
        /// <summary>
        /// Single-entry operation lock: at most one log-on, refresh or log-off holds it at a time,
        /// and IsBusy probes it without waiting.
        /// </summary>
        private readonly SemaphoreSlim m_lock = new SemaphoreSlim(1);
        /// <summary>
        /// Cancelled by Dispose, which ends background remote log-offs and any LogOffAsync still
        /// waiting for the operation lock; it is never replaced, so the linked token of any later
        /// LogOffAsync is cancelled from the start.
        /// </summary>
        private readonly CancellationTokenSource m_logOffCancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Background remote log-off tasks; CheckCompletedLogOffTasks prunes finished entries, and
        /// the remaining count drives HasPendingLogOffTasks and IsBusy.
        /// </summary>
        private readonly SynchronizedCollection<Task> m_logOffRequests = new SynchronizedCollection<Task>();
        /// <summary>
        /// Held while reading State.Identity and while writing State, so a reader never runs in the
        /// middle of SetIdentityInfo.
        /// </summary>
        private readonly SemaphoreSlim m_notificationsLock = new SemaphoreSlim(1);

        /// <summary>
        /// Only decides whether Dispose clears m_logOffRequests; the cancellations in Dispose run
        /// on every call.
        /// </summary>
        private bool m_disposed;
        /// <summary>
        /// Shared by all in-flight log-on and refresh calls through linked tokens; LogOffAsync
        /// cancels it, disposes it and sets it to null, after which the next request creates a
        /// fresh one.
        /// </summary>
        private CancellationTokenSource m_ongoingRequestCancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Managed thread id of the thread currently inside State.SetIdentityInfo, or 0 when no
        /// update is in progress; CheckReentrantInvocation compares against it.
        /// </summary>
        private int m_notifyingThreadId;

        /// <summary>
        /// Initializes a new instance of the <see cref="AuthenticationService" /> class.
        /// </summary>
        /// <param name="authenticationState">The authentication state.</param>
        /// <param name="client">The client.</param>
        /// <param name="logSource">The log source.</param>
        /// <exception cref="System.ArgumentNullException">
        /// authenticationState, client or logSource
        /// </exception>
        public AuthenticationService(IAuthenticationState authenticationState, IAuthenticationClient client, TraceSource logSource)
        {
            State = authenticationState ?? throw new ArgumentNullException(nameof(authenticationState));
            Logger = logSource ?? throw new ArgumentNullException(nameof(logSource));
            Client = client ?? throw new ArgumentNullException(nameof(client));
        }

        /// <summary>
        /// Gets the cloud authentication client.
        /// </summary>
        protected IAuthenticationClient Client { get; }

        /// <inheritdoc cref="IAuthenticationService.HasPendingLogOffTasks"/>
        public bool HasPendingLogOffTasks => m_logOffRequests.Count != 0 && CheckCompletedLogOffTasks();

        /// <inheritdoc cref="IAuthenticationService.IsBusy"/>
        public bool IsBusy
        {
            get
            {
                // Wait(0) tries to take the lock without blocking; if it fails, an operation holds
                // the lock and the service is busy regardless of log-off tasks.
                bool hasCurrentLock = m_lock.Wait(0);

                try
                {
                    // With the lock held here, busy reduces to pending log-offs; evaluating this
                    // also prunes completed log-off tasks from the list.
                    return !hasCurrentLock || HasPendingLogOffTasks;
                }
                finally
                {
                    // Only a lock taken by this probe is released, so a probe never frees the lock
                    // of a running operation.
                    if (hasCurrentLock)
                    {
                        m_lock.Release();
                    }
                }
            }
        }

        /// <inheritdoc cref="IAuthenticationService.Logger"/>
        public TraceSource Logger { get; }

        /// <inheritdoc cref="IAuthenticationService.State"/>
        public IAuthenticationState State { get; }

        #region dispose
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources;
        /// <c>false</c> to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    // Cancels in-flight requests first and background log-offs second; both
                    // helpers catch and trace their own exceptions, so these steps do not make
                    // Dispose throw.
                    CancelOngoingRequests();
                    CancelLogOffRequests();
                    // The list is cleared only on the first Dispose, and the cancelled tasks are
                    // not awaited.
                    if (!m_disposed)
                    {
                        m_logOffRequests.Clear();
                    }
                }
            }
            finally
            {
                // Set in finally so the instance counts as disposed even if a step above throws.
                m_disposed = true;
            }
        }
        #endregion

        #region Public methods
        /// <inheritdoc cref="IAuthenticationService.GetOrRefreshIdentityAsync" />
        public async Task<AuthenticateResult> GetOrRefreshIdentityAsync(TimeSpan minimumValidityPeriod = default, CancellationToken cancellationToken = default)
        {
            // Zero, the default, means refresh only once the expiration has passed or the state is
            // flagged expired; negative values are rejected.
            if (minimumValidityPeriod < TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException(nameof(minimumValidityPeriod));
            }

            Logger.TraceEvent(TraceEventType.Verbose, 0, $"Methods '{nameof(AuthenticationService)}.{nameof(GetOrRefreshIdentityAsync)}' starts");
            try
            {
                // Reentrancy and cancellation are checked before any lock is taken, so a rejected
                // call changes nothing.
                CheckReentrantInvocation($"{nameof(GetOrRefreshIdentityAsync)}");
                cancellationToken.ThrowIfCancellationRequested();
                // Prunes finished log-off tasks; the returned flag is ignored here.
                CheckCompletedLogOffTasks();

                // Linking with the shared ongoing source lets LogOffAsync cancel this call while
                // it waits for the lock or talks to the client.
                using var requestSource = CancellationTokenSource.CreateLinkedTokenSource(GetOrCreateOngoingCancellationTokenSource().Token, cancellationToken);
                cancellationToken = requestSource.Token;

                // Held until return; the refresh path passes it on so UpdateIdentity can release
                // it before writing State.
                using var autoLock = await m_lock.SafeWaitAsync(cancellationToken).ConfigureAwait(false);
                var identity = await CurrentIdentity(cancellationToken).ConfigureAwait(false);
                // A missing or unauthenticated identity yields an "Unauthenticated" result instead
                // of an exception.
                if (identity?.IsAuthenticated != true)
                {
                    Logger.TraceEvent(TraceEventType.Warning, 0, $"Identity with remote STS cannot be renewed because there is not current authenticated token.");
                    return new AuthenticateResult(null, "Unauthenticated");
                }

                // Refreshes when the token has expired, when the state is flagged expired, or when
                // the token would expire within minimumValidityPeriod. For example, a token
                // expiring in 3 minutes with a 5 minute minimum gives an expiration minus 5
                // minutes that is 2 minutes in the past, so it refreshes.
                if (identity.IsExpired || identity.AccessTokenExpiration - minimumValidityPeriod <= DateTime.UtcNow || State.UserAuthenticationStatus == UserAuthenticationStatus.Expired)
                {
                    return await RefreshIdentityAsync(identity, autoLock, cancellationToken).ConfigureAwait(false);
                }

                // A still-valid identity is returned with an empty error, and the client is not
                // called.
                return new AuthenticateResult(identity, string.Empty);
            }
            finally
            {
                Logger.TraceEvent(TraceEventType.Verbose, 0, $"Methods '{nameof(AuthenticationService)}.{nameof(GetOrRefreshIdentityAsync)}' ends");
            }
        }

        /// <inheritdoc cref="IAuthenticationService.LogOffAsync"/>
        public async Task<bool> LogOffAsync(CancellationToken cancellationToken = default)
        {
            // Declared outside the try blocks so the outer finally can release whatever lock the
            // wait loop ended up with.
            IAutoReleaseLock autoLock = null;
            Logger.TraceEvent(TraceEventType.Verbose, 0, $"Methods '{nameof(AuthenticationService)}.{nameof(LogOffAsync)}' starts");
            CheckReentrantInvocation($"{nameof(LogOffAsync)}");
            cancellationToken.ThrowIfCancellationRequested();

            try
            {
                // Linked to the log-off source rather than the ongoing-request source, so
                // cancelling ongoing requests below does not cancel this call; only Dispose or the
                // caller can.
                using var requestSource = CancellationTokenSource.CreateLinkedTokenSource(m_logOffCancellationTokenSource.Token, cancellationToken);
                cancellationToken = requestSource.Token;

                try
                {
                    // Each pass re-cancels the ongoing source and waits up to 5 seconds for the
                    // lock. Until the finally below nulls that source,
                    // GetOrCreateOngoingCancellationTokenSource keeps returning the cancelled one,
                    // so any log-on or refresh started meanwhile gets an already-cancelled token.
                    do
                    {
                        CancelOngoingRequests();
                        autoLock = await m_lock.SafeWaitAsync(TimeSpan.FromSeconds(5.0), cancellationToken).ConfigureAwait(false);
                    } while (!autoLock.Acquired);
                }
                finally
                {
                    // Runs even when the wait is cancelled. The cancelled source is disposed and
                    // set to null, so requests started after this point create a fresh,
                    // uncancelled one.
                    lock (m_cancellationTokenLock)
                    {
                        m_ongoingRequestCancellationTokenSource?.Dispose();
                        m_ongoingRequestCancellationTokenSource = null;
                    }
                }

                // Read after the lock is acquired, so no log-on or refresh can change it before
                // the log-off below.
                var identity = await CurrentIdentity(cancellationToken).ConfigureAwait(false);

                // With no identity, nothing is sent to the server and State is not updated; the
                // outer finally releases the lock.
                if (identity == null)
                {
                    //Cannot log out
                    return false;
                }

                // The finally clears the identity in State whether or not starting the background
                // task succeeds.
                try
                {
                    // Run the remote log off in the background; it retries until it succeeds or is cancelled.
                    var logoffTask = Task.Factory.StartNew(async () => { await ExecuteRemoteLogOff(identity); }, m_logOffCancellationTokenSource.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default).Unwrap();
                    // StartNew with an async lambda returns a task of a task. Unwrap gives a task
                    // that completes only when ExecuteRemoteLogOff finishes, which is what the
                    // pending list must track. That task runs on the log-off source's token, not
                    // the caller's.
                    m_logOffRequests.Add(logoffTask);
                    // True means the remote log-off was scheduled, not that it succeeded.
                    return true;
                }
                finally
                {
                    // Clears the identity with an empty error and releases the operation lock
                    // inside UpdateIdentity. If the token is cancelled before the notification
                    // lock is taken, State keeps its identity and the exception propagates in
                    // place of the return value.
                    await UpdateIdentity(null, string.Empty, cancellationToken, autoLock).ConfigureAwait(false);
                }
            }
            finally
            {
                // Covers the paths that never reached UpdateIdentity, such as a null identity or a
                // cancelled wait.
                autoLock?.Dispose();
                Logger.TraceEvent(TraceEventType.Verbose, 0, $"Methods '{nameof(AuthenticationService)}.{nameof(LogOffAsync)}' ends");
            }
        }

        /// <inheritdoc cref="IAuthenticationService.LogOnAsync" />
        public async Task<AuthenticateResult> LogOnAsync(IEnumerable<CloudFeatures> expectedFeatures = null, CancellationToken cancellationToken = default)
        {
            Logger.TraceEvent(TraceEventType.Verbose, 0, $"Methods '{nameof(AuthenticationService)}.{nameof(LogOnAsync)}' starts");
            try
            {
                CheckReentrantInvocation($"{nameof(LogOnAsync)}");
                cancellationToken.ThrowIfCancellationRequested();
                CheckCompletedLogOffTasks();

                using var requestSource = CancellationTokenSource.CreateLinkedTokenSource(GetOrCreateOngoingCancellationTokenSource().Token, cancellationToken);
                cancellationToken = requestSource.Token;

                // ConfigureAwait(true) here and below resumes on the captured context, unlike the
                // other operations.
                using var autoLock = await m_lock.SafeWaitAsync(cancellationToken).ConfigureAwait(true);
                try
                {
                    // Client errors come back inside the result; exceptions from the client skip
                    // State entirely and are rethrown below.
                    var result = AuthenticateResult.FromLoginResultToken(await Client.LogOnAsync(cancellationToken).ConfigureAwait(true));
                    if (result.IsError)
                    {
                        Logger.TraceEvent(TraceEventType.Verbose, 0, $"Identity with remote STS cannot be established: {result.Error}.");
                    }
                    else
                    {
                        Logger.TraceEvent(TraceEventType.Verbose, 0, "Identity with remote STS established.");
                    }

                    // The result is accepted when the log-on failed (so the error gets recorded),
                    // when expectedFeatures is null (null != false holds), or when every expected
                    // feature is among the identity's features. An empty list passes because All
                    // returns true, while expecting {A, B} of an identity that has only A fails.
                    if (result.IsError || expectedFeatures?.All(expectedFeature => result.IdentityInfo.Features.Any(f => f == expectedFeature)) != false)
                    {
                        // Releases the operation lock, then stores the new identity or the error
                        // in State.
                        await UpdateIdentity(result.IdentityInfo, result.Error, cancellationToken, autoLock).ConfigureAwait(true);
                        return result;
                    }

                    // A successful log-on that lacks features is not stored, so the previous
                    // identity stays in State and the caller gets FeatureMissingResult.
                    Logger.TraceEvent(TraceEventType.Error, 0, $"Identity user '{result.IdentityInfo.LoginName}' with tenant '{result.IdentityInfo.TenantId}' did not possess the " +
                        $"required features '{string.Join(",", expectedFeatures)}'.");
                    return AuthenticateResult.FeatureMissingResult;
                }
                catch (OperationCanceledException)
                {
                    // Cancellation and other failures are traced and rethrown unchanged, leaving
                    // State untouched.
                    Logger.TraceEvent(TraceEventType.Verbose, 0, "Identity with remote STS cannot be established: operation canceled");
                    throw;
                }
                catch (Exception e)
                {
                    Logger.TraceEvent(TraceEventType.Verbose, 0, $"Identity with remote STS cannot be established: {e}");
                    throw;
                }
            }
            finally
            {
                Logger.TraceEvent(TraceEventType.Verbose, 0, $"Methods '{nameof(AuthenticationService)}.{nameof(LogOnAsync)}' ends");
            }
        }

        /// <inheritdoc cref="IAuthenticationService.RefreshIdentityAsync" />
        public async Task<AuthenticateResult> RefreshIdentityAsync(IdentityInfo identityToRenew = null, CancellationToken cancellationToken = default)
        {
            Logger.TraceEvent(TraceEventType.Verbose, 0, $"Methods '{nameof(AuthenticationService)}.{nameof(RefreshIdentityAsync)}' starts");
            try
            {
                // Same preamble as GetOrRefreshIdentityAsync: a reentrancy check, pruning of
                // finished log-offs, and linking to the shared ongoing source that LogOffAsync can
                // cancel.
                CheckReentrantInvocation($"{nameof(RefreshIdentityAsync)}");
                CheckCompletedLogOffTasks();

                using var requestSource = CancellationTokenSource.CreateLinkedTokenSource(GetOrCreateOngoingCancellationTokenSource().Token, cancellationToken);
                cancellationToken = requestSource.Token;

                using var autoLock = await m_lock.SafeWaitAsync(cancellationToken).ConfigureAwait(false);
                // The private overload decides whether the client is called; a null
                // identityToRenew means the current identity.
                return await RefreshIdentityAsync(identityToRenew, autoLock, cancellationToken).ConfigureAwait(false);
            }
            finally
            {
                Logger.TraceEvent(TraceEventType.Verbose, 0, $"Methods '{nameof(AuthenticationService)}.{nameof(RefreshIdentityAsync)}' ends");
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Cancels the log off tokens.
        /// </summary>
        private void CancelLogOffRequests()
        {
            try
            {
                // Cancel any log off requests that may be waiting.
                m_logOffCancellationTokenSource?.Cancel();
            }
            catch (ObjectDisposedException odEx)
            {
                // Cancelling a disposed source throws ObjectDisposedException, which is traced as
                // verbose; any other error, such as one thrown by a registered callback, is traced
                // as a warning.
                Logger.TraceEvent(TraceEventType.Verbose, 0, $"Error while cancelling ongoing log off requests: {odEx.Message}");
            }
            catch (Exception ex)
            {
                Logger.TraceEvent(TraceEventType.Warning, 0, $"Error while cancelling ongoing log off requests: {ex}");
            }
        }

        /// <summary>
        /// Cancels the on going token.
        /// </summary>
        private void CancelOngoingRequests()
        {
            // The field is read without m_cancellationTokenLock, so it may be null or a source
            // that LogOffAsync has just disposed; the null-conditional call covers the first case
            // and the catch below covers the second.
            try
            {
                // Cancel any login and renew identity requests that may be waiting.
                m_ongoingRequestCancellationTokenSource?.Cancel();
            }
            catch (ObjectDisposedException odEx)
            {
                Logger.TraceEvent(TraceEventType.Verbose, 0, $"Error while cancelling ongoing login and renew identity requests: {odEx.Message}");
            }
            catch (Exception ex)
            {
                Logger.TraceEvent(TraceEventType.Warning, 0, $"Error while cancelling ongoing login and renew identity requests: {ex}");
            }
        }

        /// <summary>
        /// Check if the log off task is completed and removes it.
        /// </summary>
        /// <returns>True if there are any remaining log off tasks.</returns>
        private bool CheckCompletedLogOffTasks()
        {
            //Remove the tasks that are completed.
            var logOffRequests = m_logOffRequests.ToList();
            // Iterates a snapshot so that removing items from the live collection does not disturb
            // the loop. IsCompleted is true for succeeded, faulted and cancelled tasks alike, and
            // faults are not observed here.
            foreach (var logOffRequest in logOffRequests)
            {
                if (logOffRequest.IsCompleted)
                {
                    m_logOffRequests.Remove(logOffRequest);
                }
            }

            //Return true if there are still task remaining.
            return m_logOffRequests.Count != 0;
        }

        /// <summary>
        /// Ensure that an public member is not directly or indirectly reentrant.
        /// </summary>
        /// <param name="memberName">Method calling this method.</param>
        /// <exception cref="InvalidOperationException"><see cref="AuthenticationService"/> does not support reentrant operations; must be called from an
        /// external public member.</exception>
        private void CheckReentrantInvocation([CallerMemberName] string memberName = "")
        {
            // A call made from the thread that is notifying an identity update is considered a programmatic error.
            if (Thread.CurrentThread.ManagedThreadId == m_notifyingThreadId)
            {
                // Thrown only on the thread currently inside UpdateIdentity. Such a nested call
                // would otherwise wait for m_notificationsLock, which the outer call still holds,
                // and SemaphoreSlim is not reentrant. Calls from other threads pass this check and
                // simply wait.
                throw new InvalidOperationException($"Reentrancy is not supported by {nameof(AuthenticationService)}. Reetrancy detected by method '{memberName}'.");
            }
        }

        /// <summary>
        /// Gets the current identity.
        /// </summary>
        private async Task<IdentityInfo> CurrentIdentity(CancellationToken cancellationToken)
        {
            // Taking the notification lock makes this wait for any State write in progress, so it
            // returns the identity from before or after an update.
            using var notificationLock = await m_notificationsLock.SafeWaitAsync(cancellationToken).ConfigureAwait(false);
            return State.Identity;
        }

        /// <summary>
        /// Calls the external service to invalidate the token.
        /// </summary>
        /// <param name="identityState">The identity state.</param>
        private async Task ExecuteRemoteLogOff(object identityState)
        {
            try
            {
                Logger.TraceEvent(TraceEventType.Verbose, 0, $"Method '{nameof(AuthenticationService)}.{nameof(ExecuteRemoteLogOff)}' starts.");
                // Any argument that is not an IdentityInfo ends the task at once without
                // contacting the server.
                if (identityState is IdentityInfo identity)
                {
                    // Only the log-off source's token is used, so only Dispose stops the retries.
                    var cancellationToken = m_logOffCancellationTokenSource.Token;
                    var retryCount = 0;
                    do
                    {
                        // Attempts 0, 5, 10 and so on are traced as errors and the rest as
                        // warnings, so a long outage still produces periodic errors.
                        var errorTraceType = retryCount % 5 == 0 ? TraceEventType.Error : TraceEventType.Warning;

                        TimeSpan delay;
                        try
                        {
                            if (await Client.LogOffAsync(identity, cancellationToken).ConfigureAwait(false))
                            {
                                //Everything went well
                                Logger.TraceEvent(TraceEventType.Information, 0, "Log off with remote STS completed.");
                                return;
                            }
                            // A false answer is logged and ends the task without another attempt;
                            // only exceptions lead to a retry.
                            Logger.TraceEvent(errorTraceType, 0, "Log off with remote STS failed.");
                            return;
                        }
                        catch (OperationCanceledException cex)
                        {
                            // Cancellation through the log-off source ends the task quietly; any
                            // other OperationCanceledException, such as a client-side timeout, is
                            // logged and retried like other failures.
                            if (cancellationToken.IsCancellationRequested)
                            {
                                //The cancellation was requested.
                                Logger.TraceEvent(TraceEventType.Information, 0, $"Log off with remote STS service abandoned as requested.");

                                //Even if we didn't log off from the server, in the current process,
                                //we have completed our job of logging off from the remote STS service.
                                return;
                            }

                            Logger.TraceEvent(errorTraceType, 0, $"Log off failed with STS service: { cex.Message }");
                        }
                        catch (Exception ex)
                        {
                            Logger.TraceEvent(errorTraceType, 0, $"Log off failed with STS service: {ex}");
                        }

                        //Wait before trying again.
                        delay = RetryDelays[Math.Min(RetryDelays.Length - 1, retryCount++)];
                        // The delay above indexes with retryCount before incrementing it, so the
                        // first failure waits 5 seconds, then 10, then 30, and then 60 for every
                        // later failure. ShouldTrace avoids building the message when verbose
                        // tracing is off.
                        if (Logger.Switch.ShouldTrace(TraceEventType.Verbose))
                        {
                            //Debug only as we could be not-connected for a long while at this point.
                            Logger.TraceEvent(TraceEventType.Verbose, 0, $"Log off retry will be executed in {delay}.");
                        }
                        // If Dispose cancels during the wait, Task.Delay throws outside the try
                        // and the task ends cancelled; either way it counts as completed when
                        // pruned.
                        await Task.Delay(delay, cancellationToken).ConfigureAwait(false);
                    } while (!m_logOffCancellationTokenSource.IsCancellationRequested);
                }
            }
            finally
            {
                Logger.TraceEvent(TraceEventType.Verbose, 0, $"Method '{nameof(AuthenticationService)}.{nameof(ExecuteRemoteLogOff)}' ends.");
            }
        }

        /// <summary>
        /// Gets or create ongoing cancellation token.
        /// </summary>
        /// <returns>The ongoing cancellation token source.</returns>
        private CancellationTokenSource GetOrCreateOngoingCancellationTokenSource()
        {
            // The lock keeps this check-and-create from interleaving with the dispose-and-null in
            // LogOffAsync.
            lock (m_cancellationTokenLock)
            {
                // Create one if they don't exist
                if (m_ongoingRequestCancellationTokenSource == null)
                {
                    // A fresh, uncancelled source after a log-off, so later requests are not
                    // cancelled by an earlier one.
                    m_ongoingRequestCancellationTokenSource = new CancellationTokenSource();
                }

                // Returned still shared; callers only link to it and never dispose it.
                return m_ongoingRequestCancellationTokenSource;
            }
        }

        /// <inheritdoc cref="IAuthenticationService.RefreshIdentityAsync" />
        private async Task<AuthenticateResult> RefreshIdentityAsync(IdentityInfo identityToRenew, IAutoReleaseLock autoLock, CancellationToken cancellationToken)
        {
            // Read under the notification lock while the caller holds the operation lock.
            var identity = await CurrentIdentity(cancellationToken).ConfigureAwait(false);
            if (identity?.IsAuthenticated != true)
            {
                Logger.TraceEvent(TraceEventType.Warning, 0, $"Identity with remote STS cannot be renewed because there is not current authenticated token.");
                return new AuthenticateResult(null, "Unauthenticated");
            }

            // Null means renew whatever identity is current.
            if (identityToRenew == null)
            {
                identityToRenew = identity;
            }
            else
            {
                // Identities are compared by reference. A caller holding an older instance while
                // the current one has expired gets "Expired" with the current identity, and the
                // client is not called.
                if (identity.IsExpired && !ReferenceEquals(identity, identityToRenew))
                {
                    //Looks like the task was accepted before the log off was completed and the current token is expired.
                    Logger.TraceEvent(TraceEventType.Warning, 0, $"Identity with remote STS cannot be renewed: the provided identity does not match the current and current identity is expired.");
                    return new AuthenticateResult(identity, "Expired");
                }

                // A different, unexpired current instance means another refresh has already
                // replaced it, so it is returned as a success without calling the client.
                if (!ReferenceEquals(identity, identityToRenew))
                {
                    //Another call to renewal already did this.
                    Logger.TraceEvent(TraceEventType.Verbose, 0, $"Identity has already been previously renewed. Communication with remote STS service skipped.");
                    return new AuthenticateResult(identity, string.Empty);
                }
            }

            if (!identityToRenew.IsAuthenticated)
            {
                Logger.TraceEvent(TraceEventType.Warning, 0, $"Identity with remote STS cannot be renewed: the provided identity information is not authenticated.");
                return new AuthenticateResult(null, "Unauthenticated");
            }

            try
            {
                // Exceptions from the client or the conversion are rethrown below without touching
                // State.
                var tokenResponse = await Client.RefreshIdentityAsync(identityToRenew, cancellationToken).ConfigureAwait(false);
                var result = AuthenticateResult.FromRefreshToken(tokenResponse, identityToRenew);
                if (result.IsError)
                {
                    // A revoked token clears the identity in State; any other error keeps
                    // identityToRenew, so a later refresh can retry with it.
                    if (result.Error == "TokenRevoked")
                    {
                        Logger.TraceEvent(TraceEventType.Error, 0, $"Identity with remote STS cannot be renewed: session terminated by the server.");
                        result = new AuthenticateResult(null, result.Error);
                    }
                    else
                    {
                        Logger.TraceEvent(TraceEventType.Warning, 0, $"Identity with remote STS cannot be renewed: {result.Error}.");
                        result = new AuthenticateResult(identityToRenew, result.Error);
                    }
                }
                else
                {
                    Logger.TraceInformation("Identity with remote STS renewed.");
                }

                // Errors are written to State as well as successes, and this call also releases
                // the operation lock.
                await UpdateIdentity(result.IdentityInfo, result.Error, cancellationToken, autoLock).ConfigureAwait(false);
                return result;
            }
            catch (OperationCanceledException)
            {
                Logger.TraceEvent(TraceEventType.Verbose, 0, "Identity with remote STS cannot be renewed: operation canceled");
                throw;
            }
            catch (Exception e)
            {
                Logger.TraceEvent(TraceEventType.Verbose, 0, $"Identity with remote STS cannot be renewed: {e}");
                throw;
            }
        }

        /// <summary>
        /// Notifies about an identity update with an error message.
        /// </summary>
        /// <param name="identity">
        /// the identity info. Nullable to clear our identity results.
        /// </param>
        /// <param name="errorMessage">
        /// The kind of error that occurred. Nullable (when no error occurs).
        /// </param>
        /// <param name="cancellationToken">Cancellation token to stop whatever we're doing.</param>
        /// <param name="currentLock">The current lock.</param>
        private async Task UpdateIdentity(IdentityInfo identity, string errorMessage, CancellationToken cancellationToken, IAutoReleaseLock currentLock)
        {
            // Acquired before currentLock is released, so an operation that takes the operation
            // lock next blocks in CurrentIdentity until State holds the new value. If this wait is
            // cancelled, currentLock is not released here and is left for the caller's own
            // dispose.
            using var notificationLock = await m_notificationsLock.SafeWaitAsync(cancellationToken).ConfigureAwait(true);
            try
            {
                //Release the current lock
                currentLock?.Dispose();

                // Recorded on the thread that runs SetIdentityInfo, which is the thread
                // CheckReentrantInvocation checks against.
                m_notifyingThreadId = Thread.CurrentThread.ManagedThreadId;

                State.SetIdentityInfo(identity, errorMessage);
            }
            finally
            {
                // Reset even if SetIdentityInfo throws, so the thread is not left marked as
                // notifying.
                m_notifyingThreadId = 0;
            }
        }

        #endregion
    }
}
