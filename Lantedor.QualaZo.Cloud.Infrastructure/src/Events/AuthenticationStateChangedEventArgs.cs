/*
 * Carries one AuthenticationInfo snapshot to StateChanged handlers. Every convenience property
 * reads from that same snapshot, so connection state, status, identity and error all describe one
 * update.
 */
using System;
using Lantedor.QualaZo.Cloud.Infrastructure.Enumerations;
using Lantedor.QualaZo.Cloud.Infrastructure.ValueObjects.Communication;

namespace Lantedor.QualaZo.Cloud.Infrastructure.Events
{
    public sealed class AuthenticationStateChangedEventArgs : EventArgs
    {
        public ConnectionState ConnectionState => State.ConnectionState;
        
        public string ErrorMessage => State.ErrorMessage;

        public IdentityInfo Identity => State.Identity;

        public AuthenticationInfo State { get; }

        public UserAuthenticationStatus UserAuthenticationStatus => State.UserAuthenticationStatus;

        public AuthenticationStateChangedEventArgs(AuthenticationInfo state)
        {
            // A null state becomes AuthenticationInfo.Default, so State itself is never null.
            State = state ?? AuthenticationInfo.Default;
        }
    }
}
