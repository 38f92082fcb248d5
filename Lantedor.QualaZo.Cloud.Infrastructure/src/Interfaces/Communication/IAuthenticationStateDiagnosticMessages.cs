namespace Lantedor.QualaZo.Cloud.Infrastructure.Interfaces.Communication
{
    /// <summary>
    /// The state message is placed before any error text in the diagnostic.
    /// </summary>
    public interface IAuthenticationStateDiagnosticMessages
    {
        /// <summary>
        /// Gets the service name for diagnostic purposes.
        /// </summary>
        string ServiceName { get; }

        /// <summary>
        /// Gets a message that represents a connected state.
        /// </summary>
        string StateConnected { get; }

        /// <summary>
        /// Gets a message that represents a disconnected state.
        /// </summary>
        string StateDisconnected { get; }

        /// <summary>
        /// Gets a message that represents an error state.
        /// </summary>
        string StateError { get; }

        /// <summary>
        /// Gets a message that represents an expired state.
        /// </summary>
        string StateExpired { get; } 
    }
}
