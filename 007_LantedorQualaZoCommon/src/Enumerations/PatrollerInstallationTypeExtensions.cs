namespace Lantedor.QualaZo.Common.Enumerations
{
    /// <summary>
    /// Tests on the installation flags.
    /// </summary>
    public static class PatrollerInstallationTypeExtensions
    {
        /// <summary>
        /// True when the installation has any of the given flags.
        /// </summary>
        public static bool HasAtLeastOneFlag(this PatrollerInstallationType installationType, PatrollerInstallationType flags)
        {
            return (installationType & flags) != PatrollerInstallationType.None;
        }

        /// <summary>
        /// True when the installation runs in CurbSense mode.
        /// </summary>
        public static bool IsCurbSenseMode(this PatrollerInstallationType installationType)
        {
            return installationType.HasFlag(PatrollerInstallationType.CurbSense);
        }
    }
}
