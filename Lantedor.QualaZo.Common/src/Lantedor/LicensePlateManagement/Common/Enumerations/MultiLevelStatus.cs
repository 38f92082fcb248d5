namespace Lantedor.LicensePlateManagement.Common.Enumerations
{
    /// <summary>
    /// Represents the LPR multi level status.
    /// </summary>
    public enum MultiLevelStatus
    {
        /// <summary>
        /// Indicates valid levels for all designated zones, and a valid multi-level status.
        /// </summary>
        Ok,

        /// <summary>
        /// Indicates at least one intersection zone has no designated level,
        /// Therefore, the multi level status is partial, but valid.
        /// </summary>
        Partial,

        /// <summary>
        /// Indicates the multi-level status is invalid.
        /// </summary>
        Failure,
    }
}
