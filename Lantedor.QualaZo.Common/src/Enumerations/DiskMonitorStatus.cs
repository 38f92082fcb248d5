namespace Lantedor.QualaZo.Common.Enumerations
{
    /// <summary>
    /// Enumeration describing the online/offline status of the disk monitor.
    /// </summary>
    public enum DiskMonitorStatus
    {
        /// <summary>
        /// There is sufficient disk space
        /// </summary>
        Normal,
        /// <summary>
        /// There is not enough space
        /// </summary>
        WarningLowSpace,
        /// <summary>
        /// Same as warning, but store is paused
        /// </summary>
        DegradedMode
    }
}
