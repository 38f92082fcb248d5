namespace Lantedor.QualaZo.Common.Diagnostics
{
    /// <summary>
    /// Event ids of the trace sources.
    /// </summary>
    public enum ProcessingEvents
    {
        /// <summary>
        /// Miscellaneous flow of the LPR and navigation devices.
        /// </summary>
        LPR_MiscFlow
    }
}
