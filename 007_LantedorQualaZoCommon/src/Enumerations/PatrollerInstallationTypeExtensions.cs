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
        public static bool IsUniversityMode(this PatrollerInstallationType installationType)
        {
            return installationType.HasFlag(PatrollerInstallationType.UniversityParkingEnforcement);
        }

        public static bool SupportsMaps(this PatrollerInstallationType installationType)
        {
            return installationType.HasFlag(PatrollerInstallationType.SupportsMapInfo);
        }

        public static bool SupportsMlpi(this PatrollerInstallationType installationType)
        {
            return installationType.HasFlag(PatrollerInstallationType.MobileLicensePlateInventory);
        }

        public static bool SupportsWheelImaging(this PatrollerInstallationType installationType)
        {
            return installationType.HasFlag(PatrollerInstallationType.CityParkingEnforcementWithWheelImaging);
        }

        /// <summary>
        /// The unit subtype stored with the unit: each installation flag gives the subtype flag of
        /// the same name (city parking with wheel imaging counts as city parking).
        /// </summary>
        public static PatrollerSubType GetSubType(this PatrollerInstallationType installationType)
        {
            var subType = PatrollerSubType.None;
            if (installationType.HasFlag(PatrollerInstallationType.SupportsMapInfo))
                subType |= PatrollerSubType.SupportsMapInfo;
            if (installationType.HasFlag(PatrollerInstallationType.LawEnforcement))
                subType |= PatrollerSubType.LawEnforcement;
            if (installationType.HasAtLeastOneFlag(PatrollerInstallationType.CityParkingEnforcement | PatrollerInstallationType.CityParkingEnforcementWithWheelImaging))
                subType |= PatrollerSubType.CityParkingEnforcement;
            if (installationType.HasFlag(PatrollerInstallationType.UniversityParkingEnforcement))
                subType |= PatrollerSubType.UniversityParkingEnforcement;
            if (installationType.HasFlag(PatrollerInstallationType.ParkingEnforcementEssential))
                subType |= PatrollerSubType.ParkingEnforcementEssential;
            if (installationType.HasFlag(PatrollerInstallationType.MobileLicensePlateInventory))
                subType |= PatrollerSubType.MobileLicensePlateInventory;
            if (installationType.HasFlag(PatrollerInstallationType.MotoScan))
                subType |= PatrollerSubType.Motoscan;
            if (installationType.HasFlag(PatrollerInstallationType.Simulator))
                subType |= PatrollerSubType.Simulator;
            return subType;
        }

        public static bool IsCurbSenseMode(this PatrollerInstallationType installationType)
        {
            return installationType.HasFlag(PatrollerInstallationType.CurbSense);
        }

        /// <summary>
        /// The zone mode of the installation: MLPI uses its locations, university enforcement its
        /// polygons (parking lots), every other installation the selected overtime zone.
        /// </summary>
        public static Communication.ZoneModeType ZoneModeShort(this PatrollerInstallationType installationType)
        {
            if (installationType.HasFlag(PatrollerInstallationType.MobileLicensePlateInventory))
                return Communication.ZoneModeType.MLPI;
            if (installationType.HasFlag(PatrollerInstallationType.UniversityParkingEnforcement))
                return Communication.ZoneModeType.PolygonMode;
            return Communication.ZoneModeType.ShortTermMode;
        }

        /// <summary>
        /// The zone mode that the patroller shows for the installation.
        /// </summary>
        public static Facades.ZoneModeType ZoneMode(this PatrollerInstallationType installationType)
        {
            if (installationType.HasFlag(PatrollerInstallationType.MobileLicensePlateInventory))
                return Facades.ZoneModeType.MLPI;
            if (installationType.HasFlag(PatrollerInstallationType.UniversityParkingEnforcement))
                return Facades.ZoneModeType.University;
            if (installationType.HasFlag(PatrollerInstallationType.ParkingEnforcementEssential))
                return Facades.ZoneModeType.ParkingEnforcementEssential;
            if (installationType.HasFlag(PatrollerInstallationType.MotoScan))
                return Facades.ZoneModeType.Motoscan;
            if (installationType.HasAtLeastOneFlag(PatrollerInstallationType.CityParkingEnforcement | PatrollerInstallationType.CityParkingEnforcementWithWheelImaging))
                return Facades.ZoneModeType.City;
            return Facades.ZoneModeType.None;
        }
    }
}
