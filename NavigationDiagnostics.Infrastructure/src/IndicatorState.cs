namespace NavigationDiagnostics.Infrastructure
{
    /// <summary>
    /// Diagnostics indicator state
    /// </summary>
    public enum IndicatorState
    {
        /// <summary>
        /// Diag is disabled, indicator is black
        /// </summary>
        Unavailable,

        /// <summary>
        /// Diag is okay
        /// </summary>
        Good,

        /// <summary>
        /// Diag has a warning or is abnormal, indicator is Yellow
        /// </summary>
        Warning,

        /// <summary>
        /// Diag incorrect or Error/Failed, indicator is Red
        /// </summary>
        Error,

        /// <summary>
        /// Diag is usable but degraded, between Good and Warning, indicator is YellowGreen
        /// </summary>
        Fair = Error + 1,
    }
}
