namespace Lantedor.QualaZo.Common.Enumerations
{
    /// <summary>
    /// Specifies the disk being monitored
    /// </summary>
    public enum DiskStatusOption
    {
        /// <summary>
        /// Used for the disk where the patroller is installed
        /// </summary>
        PatrollerDisk,
        /// <summary>
        /// Used for the database disk when it is installed outside the patroller drive
        /// </summary>
        DatabaseDisk,
        /// <summary>
        /// Used for the offload disk when it is installed outside the patroller and
        /// database drives.
        /// </summary>
        OffloadDisk,
        /// <summary>
        /// Used for the database drive taken from the settings folder
        /// </summary>
        DatabaseSettings,
        /// <summary>
        /// Used for the offload drive
        /// </summary>
        Offload
    }
}
