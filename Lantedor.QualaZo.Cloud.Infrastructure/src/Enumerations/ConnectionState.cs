namespace Lantedor.QualaZo.Cloud.Infrastructure.Enumerations
{
    /// <summary>
    /// Represents the state of the authentication state.
    /// </summary>
    public enum ConnectionState
    {
        /// <summary>
        /// The order sets the numeric values; Disconnected is 0 and is the default.
        /// </summary>
        Disconnected,
        Error,
        Connected,
        Expired,
        NotInitialized,
        /// <summary>
        /// The logon is missing.
        /// </summary>
        LogonMissing,
    }
}
