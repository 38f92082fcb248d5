namespace Lantedor.LicensePlateManagement.Common.Enumerations
{
    /// <summary>
    /// Types of LPR applications.
    /// </summary>
    public enum LprApplicationType
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,

        /// <summary>
        /// Patroller.
        /// </summary>
        Patroller = 1,

        /// <summary>
        /// Plate reader.
        /// </summary>
        PlateReader = 2,

        /// <summary>
        /// Updater.
        /// </summary>
        Updater = 3,

        /// <summary>
        /// Sharp firmware.
        /// </summary>
        SharpFirmware = 4
    }
}
