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

        /// <summary>
        /// No value to judge, indicator is black as for Disabled
        /// </summary>
        Unavailable = Disabled,

        /// <summary>
        /// Diag is good, same as Ok
        /// </summary>
        Good = Ok,

        /// <summary>
        /// Diag is usable but degraded, between Good and Warning, indicator is YellowGreen
        /// </summary>
        Fair = Error + 1,
    }
}
