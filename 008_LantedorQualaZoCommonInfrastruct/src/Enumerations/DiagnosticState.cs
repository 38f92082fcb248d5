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
        Error
    }
}
