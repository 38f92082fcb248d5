/*
 * Wraps the status raised through UserAuthenticationStatusChanged. SetConnectionState raises it
 * only on a status change, while SetIdentityInfo raises it on every applied update.
 */
using System;
using Lantedor.QualaZo.Cloud.Infrastructure.Enumerations;

namespace Lantedor.QualaZo.Cloud.Infrastructure.Events
{
    public sealed class UserAuthenticationStatusChangedEventArgs : EventArgs
    {
        public UserAuthenticationStatus UserAuthenticationStatus { get; }

        public UserAuthenticationStatusChangedEventArgs(UserAuthenticationStatus status)
        {
            UserAuthenticationStatus = status;
        }
    }
}
