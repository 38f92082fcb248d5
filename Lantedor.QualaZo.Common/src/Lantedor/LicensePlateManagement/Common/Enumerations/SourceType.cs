namespace Lantedor.LicensePlateManagement.Common.Enumerations
{
    /// <summary>
    /// Defines the source of the data.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public enum SourceType
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,

        /// <summary>
        /// Sharp.
        /// </summary>
        Sharp = 1,

        /// <summary>
        /// LPR unit.
        /// </summary>
        LPR = 2,

        /// <summary>
        /// Configured.
        /// </summary>
        Configured = 3,

        /// <summary>
        /// Installed.
        /// </summary>
        Installed = 4
    }
}
