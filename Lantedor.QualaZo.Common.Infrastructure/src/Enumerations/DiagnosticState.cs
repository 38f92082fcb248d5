namespace Lantedor.QualaZo.Common.Infrastructure.Enumerations
{
    /// <summary>
    /// DiagnosticState strongly type trace event for standardized error reporting and error handling.
    /// </summary>
    public enum DiagnosticState
    {
        /// <summary>
        /// No diagnostic.
        /// </summary>
        None,

        /// <summary>
        /// The service has been disabled.
        /// </summary>
        Off,

        /// <summary>
        /// The service is operational.
        /// </summary>
        Ok,

        /// <summary>
        /// The service failed to perform its duties to its consumers.
        /// </summary>
        Error,

        /// <summary>
        /// The service is working towards its operational state.
        /// </summary>
        Working,

        /// <summary>
        /// The service could not reach its operational state.
        /// </summary>
        Failed,

        /// <summary>
        /// The service runs as expected.
        /// </summary>
        Normal,

        /// <summary>
        /// All the diagnostics are healthy.
        /// </summary>
        Nominal,

        /// <summary>
        /// Information only.
        /// </summary>
        Info,

        /// <summary>
        /// A message to show.
        /// </summary>
        Message,

        /// <summary>
        /// The service is running.
        /// </summary>
        Running,

        /// <summary>
        /// The checked value is valid.
        /// </summary>
        Valid,

        /// <summary>
        /// Nothing is known yet.
        /// </summary>
        Unknown,

        /// <summary>
        /// No error is reported.
        /// </summary>
        NoError
    }
}
