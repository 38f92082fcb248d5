/*
 * Wraps the connection state that AuthenticationState raises through ConnectionStateChanged after
 * an applied update, once its write lock is released.
 */
using System;
using Lantedor.QualaZo.Cloud.Infrastructure.Enumerations;

namespace Lantedor.QualaZo.Cloud.Infrastructure.Events
{
    public sealed class ConnectionStateChangedEventArgs : EventArgs
    {
        public ConnectionState ConnectionState { get; }

        public ConnectionStateChangedEventArgs(ConnectionState connectionState)
        {
            ConnectionState = connectionState;
        }
    }
}
