using Lantedor.QualaZo.Common.Enumerations;

namespace Lantedor.QualaZo.Configuration
{
    /// <summary>
    /// Tests on the installation flags used by the settings.
    /// </summary>
    public static class InstallationTypeExtensions
    {
        /// <summary>
        /// The offers that enforce parking or take inventory rather than hotlists.
        /// </summary>
        private const PatrollerInstallationType NonLawEnforcementOffers =
            PatrollerInstallationType.CityParkingEnforcement |
            PatrollerInstallationType.CityParkingEnforcementWithWheelImaging |
            PatrollerInstallationType.UniversityParkingEnforcement |
            PatrollerInstallationType.MobileLicensePlateInventory |
            PatrollerInstallationType.ParkingEnforcementEssential;

        /// <summary>
        /// True when the installation is law enforcement and none of the parking or inventory offers.
        /// </summary>
        public static bool IsLawEnforcementOnly(this PatrollerInstallationType installationType)
        {
            return installationType.HasFlag(PatrollerInstallationType.LawEnforcement)
                && (installationType & NonLawEnforcementOffers) == PatrollerInstallationType.None;
        }
    }
}
