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
        Disabled,

        /// <summary>
        /// Diag is okay
        /// </summary>
        Ok,

        /// <summary>
        /// Diag has a warning or is abnormal, indicator is Yellow
        /// </summary>
        Warning,

        /// <summary>
        /// Diag incorrect or Error/Failed, indicator is Red
        /// </summary>
        Error,
    }
}
