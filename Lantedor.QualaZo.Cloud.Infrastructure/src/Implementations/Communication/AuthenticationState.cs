/*
 * Holds the current authentication snapshot and its diagnostic behind a recursive reader-writer
 * lock, and publishes each change as events. SetIdentityInfo derives both connection state and
 * user status from a new identity. SetConnectionState changes the connection state, but only
 * within rules tied to the current status. Both writers build a new AuthenticationInfo, swap it in
 * and refresh the diagnostic through the injected provider. They then release the write lock
 * inside m_eventLock before raising events, so handlers run without the write lock and the event
 * batches come out in update order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Lantedor.QualaZo.Cloud.Infrastructure.Enumerations;
using Lantedor.QualaZo.Cloud.Infrastructure.Events;
using Lantedor.QualaZo.Cloud.Infrastructure.Interfaces.Communication;
using Lantedor.QualaZo.Cloud.Infrastructure.ValueObjects.Communication;
using Lantedor.QualaZo.Common.Infrastructure.Interfaces;
using Lantedor.QualaZo.Common.Infrastructure.ValueObjects.Communication;

namespace Lantedor.QualaZo.Cloud.Infrastructure.Implementations.Communication
{
    /// <summary>
    /// Disposal only disposes the lock. After that, every member that takes the lock throws
    /// ObjectDisposedException, while events and the stored state remain.
    /// </summary>
    public class AuthenticationState : IAuthenticationState, IDiagnosticProvider
    {
        #region Properties

        /// <summary>
        /// Gets the latest connection state.
        /// </summary>
        public ConnectionState ConnectionState => State.ConnectionState;

        /// <summary>
        /// Gets the diagnostic information provider.
        /// </summary>
        protected IAuthenticationStateDiagnosticProvider DiagnosticProvider { get; }

        /// <summary>
        /// Gets the reader-writer lock for reader-writer pattern access synchronization.
        /// </summary>
        protected ReaderWriterLockSlim Lock { get; } = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        /// <summary>
        /// Gets or sets the root authentication information.
        /// </summary>
        protected AuthenticationInfo StateUnlocked { get; private set; }

        /// <summary>
        /// Gets the latest authentication information.
        /// </summary>
        public AuthenticationInfo State
        {
            // Reading one reference is atomic, so even the unlocked fallback returns a whole
            // snapshot, never a partial one. The ConnectionState, ErrorMessage, Identity, TenantId
            // and UserAuthenticationStatus properties each re-read State. Two of them read in turn
            // can therefore come from different updates; read State once to get a consistent set.
            get
            {
                if (Lock.TryEnterReadLock(LockTimeout))
                {
                    try
                    {
                        return StateUnlocked;
                    }
                    finally
                    {
                        Lock.ExitReadLock();
                    }
                }

                // In the event we were unable to acquire the lock we want to follow the same return pattern as possibly when the lock is acquired.
                return StateUnlocked;
            }
        }

        /// <summary>
        /// Gets the diagnostics.
        /// </summary>
        public List<Diagnostic> Diagnostics
        {
            // Returns the stored list itself. UpdateDiagnostics replaces that list rather than
            // adding to it, so a list already handed out keeps its old content.
            get
            {
                if (Lock.TryEnterReadLock(LockTimeout))
                {
                    try
                    {
                        return DiagnosticsUnlocked;
                    }
                    finally
                    {
                        Lock.ExitReadLock();
                    }
                }

                // In the event we were unable to acquire the lock we want to follow the same return pattern as possibly when the lock is acquired.
                return DiagnosticsUnlocked;
            }
        }

        /// <summary>
        /// Gets the root diagnostics based in the state information.
        /// </summary>
        protected List<Diagnostic> DiagnosticsUnlocked { get; private set; }

        /// <summary>
        /// Gets the latest error message.
        /// </summary>
        public string ErrorMessage => State.ErrorMessage;

        /// <summary>
        /// Gets the identity.
        /// </summary>
        public IdentityInfo Identity => State.Identity;

        /// <summary>
        /// Gets the lock timeout for sync lock access.
        /// </summary>
        public TimeSpan LockTimeout { get; set; } = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Gets the logging source.
        /// </summary>
        public TraceSource Logger { get; }

        /// <summary>
        /// Gets the latest tenant identifier.
        /// </summary>
        public string TenantId => State.TenantId;

        /// <summary>
        /// Gets the latest user authentication status.
        /// </summary>
        public UserAuthenticationStatus UserAuthenticationStatus => State.UserAuthenticationStatus;

        #endregion Properties

        #region Events

        /// <summary>
        /// Raised on every applied update, even when only the error text changed and the connection
        /// state is the same as before.
        /// </summary>
        public event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;

        /// <summary>
        /// Raised only when the provider's new diagnostic is not similar to the previous one, which
        /// UpdateDiagnostics signals with a non-null result.
        /// </summary>
        public event EventHandler<EventArgs<Diagnostic>> DiagnosticStateChanged;

        /// <summary>
        /// Raised first on every applied update, carrying the whole new snapshot.
        /// </summary>
        public event EventHandler<AuthenticationStateChangedEventArgs> StateChanged;

        /// <summary>
        /// SetConnectionState raises this only when the status actually changes, whereas
        /// SetIdentityInfo raises it on every applied update, even with an unchanged status.
        /// </summary>
        public event EventHandler<UserAuthenticationStatusChangedEventArgs> UserAuthenticationStatusChanged;

        #endregion Events

        #region Members

        /// <summary>
        /// A writer enters this lock while it still holds the write lock. The next writer therefore
        /// cannot publish its events before this writer's batch is finished, which keeps the event
        /// order equal to the update order.
        /// </summary>
        private readonly object m_eventLock = new object();

        #endregion Members

        #region Constructor

        public AuthenticationState(TraceSource logSource, IAuthenticationStateDiagnosticProvider diagnosticProvider)
        {
            Guard.ArgumentNotNull(logSource, nameof(logSource));
            Guard.ArgumentNotNull(diagnosticProvider, nameof(diagnosticProvider));

            // Diagnostics starts with one entry computed from the default state, and every later
            // replacement is also a one-element list.
            StateUnlocked = AuthenticationInfo.Default;
            Logger = logSource;
            DiagnosticProvider = diagnosticProvider;
            DiagnosticsUnlocked = new List<Diagnostic>
            {
                DiagnosticProvider.GetDiagnostic(StateUnlocked),
            };
        }

        #endregion Constructor

        #region IDisposable

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <param name="disposing">True if the object is being disposed via Dispose(), rather then a finalizer.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The disposing flag is true on every path shown, so the lock is always disposed.
            if (disposing)
            {
                Lock.Dispose();
            }
        }

        #endregion IDisposable

        #region Methods

        /// <summary>
        /// Sets the connection state.
        /// </summary>
        /// <param name="connectionState">New connection state.</param>
        /// <param name="errorMessage">Error, if any.</param>
        public void SetConnectionState(ConnectionState connectionState, string errorMessage)
        {
            // Null is normalised to empty, so null and empty count as the same error text in the
            // ordinal comparison below.
            errorMessage = errorMessage ?? string.Empty;

            // On timeout the failure is logged and TimeoutException is thrown, so the caller sees
            // a failed update instead of a silently dropped one.
            if (!Lock.TryEnterWriteLock(LockTimeout))
            {
                Logger.TraceEvent(TraceEventType.Error, 0, $"Authentication state is unable to acquire write lock in a timely fashion to update connection state to value '{connectionState}'. Timeout: {LockTimeout}");
                throw new TimeoutException("Authentication state is unable to acquire write lock in a timely fashion.");
            }

            // Tracks whether the write lock is still owned. The success path releases it early
            // inside m_eventLock, and releasing it again in finally would throw
            // SynchronizationLockException.
            var lockHeld = true;

            var oldState = StateUnlocked;
            // While the user is Unauthenticated, only Disconnected and Error are accepted.
            // Connected is accepted only when the user is Authenticated, which also rules out
            // Expired plus Connected. For example, Expired while Unauthenticated is rejected,
            // Expired while Authenticated is allowed and marks the user Expired, and Error while
            // Unauthenticated is allowed.
            var isStateTransitionSupported = (oldState.UserAuthenticationStatus != UserAuthenticationStatus.Unauthenticated ||
                                              connectionState == ConnectionState.Disconnected ||
                                              connectionState == ConnectionState.Error) &&
                                             !(oldState.UserAuthenticationStatus == UserAuthenticationStatus.Expired &&
                                               connectionState == ConnectionState.Connected) &&
                                             (connectionState != ConnectionState.Connected ||
                                              oldState.UserAuthenticationStatus == UserAuthenticationStatus.Authenticated);

            try
            {
                // A rejected transition changes nothing and raises no events; its warning is
                // written in finally after the lock is released.
                if (!isStateTransitionSupported)
                {
                    return;
                }

                // Skips building the interpolated message when verbose tracing is off.
                if (Logger.Switch.ShouldTrace(TraceEventType.Verbose))
                {
                    Logger.TraceEvent(TraceEventType.Verbose, 0, $"Handling connection state update to value '{connectionState}' with message '{errorMessage}'. Current state is '{oldState.ConnectionState}' and user authentication state is '{oldState.UserAuthenticationStatus}'.");
                }

                // The same connection state with identical error text is a no-op. A changed error
                // alone still counts, so Error with one message followed by Error with another
                // publishes a second update.
                var errorChanged = !oldState.ErrorMessage.Equals(errorMessage, StringComparison.Ordinal);
                if (connectionState == oldState.ConnectionState && !errorChanged)
                {
                    return;
                }

                var newErrorMessage = errorMessage;
                var newIdentity = oldState.Identity;
                var newUserAuthenticationStatus = oldState.UserAuthenticationStatus;

                // Only these two states change more than the connection state. Disconnected drops
                // the identity and makes the user Unauthenticated, and Expired marks the user
                // Expired while keeping the identity. Every other state keeps both identity and
                // status, so Authenticated plus Error stays Authenticated.
                switch (connectionState)
                {
                    case ConnectionState.Disconnected:
                        newIdentity = null;
                        newUserAuthenticationStatus = UserAuthenticationStatus.Unauthenticated;
                        break;

                    case ConnectionState.Expired:
                        newUserAuthenticationStatus = UserAuthenticationStatus.Expired;
                        break;
                }

                // Past the early return, either this differs from the old connection state or the
                // error changed, so the block below runs.
                var newConnectionState = connectionState;

                //  Ensure the user authentication status and connection state are never out of sync.
                if (oldState.UserAuthenticationStatus != newUserAuthenticationStatus || oldState.ConnectionState != newConnectionState || errorChanged)
                {
                    var newState = new AuthenticationInfo(newIdentity, newConnectionState, newUserAuthenticationStatus,
                                                          newErrorMessage);
                    // The old snapshot is replaced rather than altered, so this class never
                    // changes a snapshot it has already published through State.
                    StateUnlocked = newState;

                    // The diagnostic is recomputed while the write lock is still held, so readers
                    // see state and diagnostics change together. A null result means the
                    // diagnostic is similar to the previous one.
                    var diagnostic = UpdateDiagnostics(newState);
                    lock (m_eventLock)
                    {
                        // Released only after entering m_eventLock, so handlers run without this
                        // thread holding the write lock, and a handler reading State is not
                        // blocked by it.
                        Lock.ExitWriteLock();
                        lockHeld = false;

                        Logger.TraceInformation($"Connection state updated from '{oldState.ConnectionState}' to '{newConnectionState}' and user authentication status updated from '{oldState.UserAuthenticationStatus}' to '{newUserAuthenticationStatus}'. Error message is '{errorMessage}'.");

                        // Event order is StateChanged, then the status event (only if the status
                        // changed), then the connection event, then the diagnostic event (only if
                        // it changed). Exceptions reported by RaiseWithExceptionHandling go to the
                        // matching handler below, which only logs them.
                        StateChanged?.RaiseWithExceptionHandling(this, new AuthenticationStateChangedEventArgs(newState), StateChangedErrorHandler);
                        if (oldState.UserAuthenticationStatus != newUserAuthenticationStatus)
                        {
                            UserAuthenticationStatusChanged?.RaiseWithExceptionHandling(this, new UserAuthenticationStatusChangedEventArgs(newUserAuthenticationStatus), UserAuthenticationStatusErrorHandler);
                        }
                        // Carries the requested state, which equals the old one when only the
                        // error text changed.
                        ConnectionStateChanged?.RaiseWithExceptionHandling(this, new ConnectionStateChangedEventArgs(connectionState), ConnectionStateChangedErrorHandler);
                        if (diagnostic != null)
                        {
                            DiagnosticStateChanged?.RaiseWithExceptionHandling(this, new EventArgs<Diagnostic>(diagnostic), DiagnosticsChangedErrorHandler);
                        }
                    }
                }
            }
            finally
            {
                // Releases the write lock on every early return or exception that happens before
                // the in-block release.
                if (lockHeld)
                {
                    Lock.ExitWriteLock();
                }

                if (!isStateTransitionSupported)
                {
                    Logger.TraceEvent(TraceEventType.Warning, 0, $"Transition to connection state '{connectionState}' is not permitted while user authentication status is '{oldState.UserAuthenticationStatus}'. Current connection state is '{oldState.ConnectionState}'.");
                }
            }
        }

        /// <summary>
        /// Sets the identity.
        /// </summary>
        /// <param name="identityInfo">New identity.</param>
        /// <param name="errorMessage">Error, if any.</param>
        public void SetIdentityInfo(IdentityInfo identityInfo, string errorMessage)
        {
            // Null is normalised to empty, as in SetConnectionState.
            errorMessage = errorMessage ?? string.Empty;

            if (!Lock.TryEnterWriteLock(LockTimeout))
            {
                Logger.TraceEvent(TraceEventType.Error, 0, $"Authentication state is unable to acquire write lock in a timely fashion to update identity with remote authentication service. Timeout: {LockTimeout}");

                throw new TimeoutException("Authentication state is unable to acquire write lock in a timely fashion.");
            }

            // Same early-release bookkeeping as in SetConnectionState.
            var lockHeld = true;
            try
            {
                if (Logger.Switch.ShouldTrace(TraceEventType.Verbose))
                {
                    // A null identity and one that is not authenticated are both logged as
                    // unauthenticated.
                    var identityType = identityInfo != null && identityInfo.IsAuthenticated ? "authenticated" : "unauthenticated";
                    Logger.TraceEvent(TraceEventType.Verbose, 0, $"Updating identity with remote authentication service with an {identityType} token with error message '{errorMessage}'.");
                }

                var oldState = StateUnlocked;

                var errorChanged = !oldState.ErrorMessage.Equals(errorMessage, StringComparison.Ordinal);
                // The update is skipped only when it would leave the fully signed-out state
                // untouched: no identity before or after, status Unauthenticated, connection
                // Disconnected and the same error. Any non-null identity applies, even one
                // identical to the current identity, and republishes every event.
                if (errorChanged || oldState.Identity != null || identityInfo != null || oldState.UserAuthenticationStatus != UserAuthenticationStatus.Unauthenticated || oldState.ConnectionState != ConnectionState.Disconnected)
                {
                    // No transition rules are checked here, and this is the only writer in this
                    // class that sets Authenticated. SetConnectionState requires that status
                    // before it accepts Connected. A prior Error connection state is simply
                    // replaced.
                    var newErrorMessage = errorMessage;
                    ConnectionState newConnectionState;
                    UserAuthenticationStatus newUserAuthenticationStatus;
                    IdentityInfo newIdentity;
                    // Null or unauthenticated means signed out. Otherwise expiry takes precedence:
                    // an authenticated but expired identity is kept with Expired status and
                    // Expired connection, and only an authenticated, unexpired identity gives
                    // Connected and Authenticated.
                    if (identityInfo == null || identityInfo.IsAuthenticated == false)
                    {
                        newUserAuthenticationStatus = UserAuthenticationStatus.Unauthenticated;
                        newConnectionState = ConnectionState.Disconnected;
                        newIdentity = null;
                    }
                    else if (identityInfo.IsExpired)
                    {
                        newUserAuthenticationStatus = UserAuthenticationStatus.Expired;
                        newConnectionState = ConnectionState.Expired;
                        newIdentity = identityInfo;
                    }
                    else
                    {
                        newUserAuthenticationStatus = UserAuthenticationStatus.Authenticated;
                        newConnectionState = ConnectionState.Connected;
                        newIdentity = identityInfo;
                    }

                    //  Ensure the user authentication status and connection state are never out of sync.
                    var newState = new AuthenticationInfo(newIdentity, newConnectionState, newUserAuthenticationStatus, newErrorMessage);
                    StateUnlocked = newState;
                    
                    // Computed under the write lock for the same reason as in SetConnectionState;
                    // null means the diagnostic is unchanged.
                    var newDiagnostic = UpdateDiagnostics(newState);
                    lock (m_eventLock)
                    {
                        Lock.ExitWriteLock();
                        lockHeld = false;

                        Logger.TraceInformation($"Identity with remote authentication service updated. Connection state ['{oldState.ConnectionState}' => '{newConnectionState}'] and user authentication status ['{oldState.UserAuthenticationStatus}' => '{newUserAuthenticationStatus}']. Error message is '{errorMessage}'.");
                        StateChanged?.RaiseWithExceptionHandling(this, new AuthenticationStateChangedEventArgs(newState), StateChangedErrorHandler);
                        // Raised unconditionally here, unlike in SetConnectionState.
                        UserAuthenticationStatusChanged?.RaiseWithExceptionHandling(this, new UserAuthenticationStatusChangedEventArgs(newUserAuthenticationStatus), UserAuthenticationStatusErrorHandler);
                        ConnectionStateChanged?.RaiseWithExceptionHandling(this, new ConnectionStateChangedEventArgs(newConnectionState), ConnectionStateChangedErrorHandler);
                        if (newDiagnostic != null)
                        {
                            DiagnosticStateChanged?.RaiseWithExceptionHandling(this, new EventArgs<Diagnostic>(newDiagnostic), DiagnosticsChangedErrorHandler);
                        }
                    }
                }
                else
                {
                    // Nothing is stored or raised in this case.
                    Logger.TraceEvent(TraceEventType.Verbose, 0, "Identity update ignored because current status is already unauthenticated.");
                }
            }
            finally
            {
                // Releases the write lock on any exception before the in-block release.
                if (lockHeld)
                {
                    Lock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Updates diagnostics based on state.
        /// </summary>
        /// <param name="state">New state.</param>
        /// <returns>Returns the new diagnostic if it changed; otherwise returns null.</returns>
        protected virtual Diagnostic UpdateDiagnostics(AuthenticationInfo state)
        {
            // Both setters call this under the write lock and raise DiagnosticStateChanged only
            // for a non-null return, so an override must return null to mean unchanged.
            var diagnostics = DiagnosticProvider.GetDiagnostic(state);

            // Reads through the Diagnostics getter, which enters a read lock while the write lock
            // is held. That works only because Lock uses SupportsRecursion; under NoRecursion it
            // would throw LockRecursionException.
            if (Diagnostics.Count == 0 || !Diagnostics[0].IsSimilar(diagnostics))
            {
                // A fresh one-element list replaces the old one, so a list that a reader already
                // obtained from Diagnostics is not altered.
                DiagnosticsUnlocked = new List<Diagnostic>(1)
                {
                    diagnostics
                };
            }
            else
            {
                // Null tells the caller to skip the diagnostic event, and the previous list stays
                // in place.
                diagnostics = null;
            }

            return diagnostics;
        }

        /// <summary>
        /// Event error handler.
        /// </summary>
        /// <param name="exception">Exception.</param>
        private void ConnectionStateChangedErrorHandler(Exception exception)
        {
            EventErrorHandler(nameof(ConnectionStateChanged), exception);
        }

        /// <summary>
        /// Event error handler.
        /// </summary>
        /// <param name="exception">Exception.</param>
        private void DiagnosticsChangedErrorHandler(Exception exception)
        {
            EventErrorHandler(nameof(DiagnosticStateChanged), exception);
        }

        /// <summary>
        /// Event error handler.
        /// </summary>
        /// <param name="name">Event name.</param>
        /// <param name="exception">Exception.</param>
        private void EventErrorHandler(string name, Exception exception)
        {
            // Only logs a warning; the exception is not rethrown from here.
            Logger.TraceEvent(TraceEventType.Warning, 0, $"Error while handling event {name}: {exception}");
        }

        /// <summary>
        /// Event error handler.
        /// </summary>
        /// <param name="exception">Exception.</param>
        private void StateChangedErrorHandler(Exception exception)
        {
            EventErrorHandler(nameof(StateChanged), exception);
        }

        /// <summary>
        /// User authentication status changed event error handler.
        /// </summary>
        /// <param name="exception">Exception.</param>
        private void UserAuthenticationStatusErrorHandler(Exception exception)
        {
            EventErrorHandler(nameof(UserAuthenticationStatusChanged), exception);
        }

        #endregion Methods
    }
}
