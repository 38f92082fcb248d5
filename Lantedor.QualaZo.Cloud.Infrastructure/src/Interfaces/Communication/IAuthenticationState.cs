using System;
using Lantedor.QualaZo.Cloud.Infrastructure.Enumerations;
using Lantedor.QualaZo.Cloud.Infrastructure.Events;
using Lantedor.QualaZo.Cloud.Infrastructure.ValueObjects.Communication;

namespace Lantedor.QualaZo.Cloud.Infrastructure.Interfaces.Communication
{
    /// <summary>
    /// Setters throw TimeoutException when the lock cannot be taken in time; property reads never
    /// throw and may return a stale snapshot.
    /// </summary>
    public interface IAuthenticationState : IDisposable
    {
        #region Properties

        /// <summary>
        /// Gets the latest connection state.
        /// </summary>
        ConnectionState ConnectionState { get; }

        /// <summary>
        /// Gets the latest error message.
        /// </summary>
        string ErrorMessage { get; }

        /// <summary>
        /// Gets the identity.
        /// </summary>
        IdentityInfo Identity { get; }

        /// <summary>
        /// Gets the latest authentication information.
        /// </summary>
        AuthenticationInfo State { get; }

        /// <summary>
        /// Gets the latest tenant identifier.
        /// </summary>
        string TenantId { get; }

        /// <summary>
        /// Gets the latest user authentication status.
        /// </summary>
        UserAuthenticationStatus UserAuthenticationStatus { get; }

        #endregion Properties

        #region Events

        event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;

        event EventHandler<AuthenticationStateChangedEventArgs> StateChanged;

        event EventHandler<UserAuthenticationStatusChangedEventArgs> UserAuthenticationStatusChanged;

        #endregion Events

        #region Methods

        /// <summary>
        /// Sets the connection state.
        /// </summary>
        /// <param name="connectionState">New connection state.</param>
        /// <param name="errorMessage">Error, if any.</param>
        void SetConnectionState(ConnectionState connectionState, string errorMessage);

        /// <summary>
        /// Sets the identity.
        /// </summary>
        /// <param name="identityInfo">New identity.</param>
        /// <param name="errorMessage">Error, if any.</param>
        void SetIdentityInfo(IdentityInfo identityInfo, string errorMessage);

        #endregion Methods
    }
}
