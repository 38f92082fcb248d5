/*
 * Turns an AuthenticationInfo snapshot into a single Diagnostic for the service. The message text
 * comes from the injected message provider and the health level from the connection state.
 * AuthenticationState calls this once at construction and again on every applied update. It then
 * compares the result with the previous diagnostic to decide whether to raise a diagnostic event.
 */
using System;
using Lantedor.QualaZo.Cloud.Infrastructure.Enumerations;
using Lantedor.QualaZo.Cloud.Infrastructure.Interfaces.Communication;
using Lantedor.QualaZo.Cloud.Infrastructure.ValueObjects.Communication;
using Lantedor.QualaZo.Common.Infrastructure.Enumerations;
using Lantedor.QualaZo.Common.Infrastructure.ValueObjects.Communication;

namespace Lantedor.QualaZo.Cloud.Infrastructure.Implementations.Communication
{
    public class AuthenticationStateDiagnosticProvider : IAuthenticationStateDiagnosticProvider
    {
        #region Properties

        /// <summary>
        /// Gets the provider of the diagnostic messages.
        /// </summary>
        public IAuthenticationStateDiagnosticMessages MessagesProvider { get; }

        #endregion Properties

        #region Constructors

        public AuthenticationStateDiagnosticProvider(IAuthenticationStateDiagnosticMessages messagesProvider)
        {
            MessagesProvider = messagesProvider ?? throw new ArgumentNullException(nameof(messagesProvider));
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Gets a diagnostic replicating the provided authentication state.
        /// <para/>
        /// This method never returns null.
        /// </summary>
        /// <param name="info">Latest known authentication state.</param>
        /// <returns>Returns the diagnostic information associated with the state.</returns>
        public Diagnostic GetDiagnostic(AuthenticationInfo info)
        {
            var message = "";
            // States without a case below, NotInitialized and LogonMissing, keep an empty message
            // and Working. Disconnected and Expired also stay Working and only set the text;
            // Connected gives Ok and Error gives Failed.
            var state = DiagnosticState.Working;
            switch (info.ConnectionState)
            {
                case ConnectionState.Connected:
                    message = MessagesProvider.StateConnected;
                    state = DiagnosticState.Ok;
                    break;

                case ConnectionState.Disconnected:
                    message = MessagesProvider.StateDisconnected;
                    break;

                case ConnectionState.Error:
                    message = MessagesProvider.StateError;
                    state = DiagnosticState.Failed;
                    break;

                case ConnectionState.Expired:
                    message = MessagesProvider.StateExpired;
                    break;
            }

            // A non-empty error is appended after a space. For example, if StateError is "Error"
            // and the error is "timeout", the message becomes "Error timeout". With an unmatched
            // state, the message starts with that space.
            if (!string.IsNullOrEmpty(info.ErrorMessage))
            {
                message = message + " " + info.ErrorMessage;
            }

            // Always constructs a new Diagnostic, so this provider never returns null.
            return new Diagnostic(MessagesProvider.ServiceName, state, message);
        }

        #endregion Methods
    }
}
