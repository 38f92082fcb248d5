namespace Lantedor.QualaZo.CurbSense.Enumerations
{
    /// <summary>
    /// The operations applied to the authentication state.
    /// </summary>
    public enum AuthenticationOperation
    {
        /// <summary>
        /// Log on user with new code from redirect.
        /// </summary>
        LogOn,

        /// <summary>
        /// Refresh user in its current state and parameters.
        /// </summary>
        Refresh,

        /// <summary>
        /// Log off user and reset previous difference of time to server.
        /// </summary>
        LogOff
    }
}
