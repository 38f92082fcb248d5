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
        /// True when the installation matches reads against hotlists: the installations whose reads
        /// are standard reads (law enforcement, standalone, CurbSense), the only reads the hotlist
        /// matchers take.
        /// </summary>
        public static bool SupportsHotlist(this PatrollerInstallationType installationType)
        {
            return installationType.HasAtLeastOneFlag(
                PatrollerInstallationType.LawEnforcement |
                PatrollerInstallationType.Standalone |
                PatrollerInstallationType.CurbSense);
        }

        /// <summary>
        /// True when the installation enforces overtime: the parking offers (city, with or without
        /// wheel imaging, university and parking enforcement essential).
        /// </summary>
        public static bool SupportsOvertime(this PatrollerInstallationType installationType)
        {
            return installationType.HasAtLeastOneFlag(
                PatrollerInstallationType.CityParkingEnforcement |
                PatrollerInstallationType.CityParkingEnforcementWithWheelImaging |
                PatrollerInstallationType.UniversityParkingEnforcement |
                PatrollerInstallationType.ParkingEnforcementEssential);
        }

        /// <summary>
        /// True when the installation enforces permits: the parking offers, and a standalone
        /// installation.
        /// </summary>
        public static bool SupportsPermit(this PatrollerInstallationType installationType)
        {
            return installationType.SupportsOvertime() || installationType.HasFlag(PatrollerInstallationType.Standalone);
        }

        /// <summary>
        /// True when the installation can match shared permits; whether they are used is then
        /// told by the read type setting.
        /// </summary>
        public static bool SupportsSharedPermit(this PatrollerInstallationType installationType)
        {
            return installationType.SupportsPermit();
        }

        /// <summary>
        /// True when the installation raises hits: hotlist, overtime or permit hits.
        /// </summary>
        public static bool SupportsHits(this PatrollerInstallationType installationType)
        {
            return installationType.SupportsHotlist() || installationType.SupportsOvertime() || installationType.SupportsPermit();
        }

        /// <summary>
        /// True when the installation works with zones (overtime zones, parking lots or MLPI
        /// locations), that is when it has a zone mode.
        /// </summary>
        public static bool SupportsZone(this PatrollerInstallationType installationType)
        {
            return installationType.ZoneMode() != Facades.ZoneModeType.None;
        }

        /// <summary>
        /// The read type the patroller starts with: standard reads where hotlists are matched,
        /// none otherwise (overtime and permit are added as zones and permits are selected).
        /// </summary>
        public static ReadType GetPatrollerReadTypes(this PatrollerInstallationType installationType)
        {
            return installationType.SupportsHotlist() ? ReadType.Standard : default(ReadType);
        }

        /// <summary>
        /// The unit subtype stored with the unit: each installation flag gives the subtype flag of
        /// the same name (city parking with wheel imaging counts as city parking), and the
        /// parking flags give the enforcement rules that the overtime and permit states check.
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
            // City parking enforces overtime; university parking enforces restrictions and parking.
            if (subType.HasFlag(PatrollerSubType.CityParkingEnforcement))
                subType |= PatrollerSubType.OvertimeEnforcement;
            if (subType.HasFlag(PatrollerSubType.UniversityParkingEnforcement))
                subType |= PatrollerSubType.RestrictionEnforcement | PatrollerSubType.ParkingEnforcement;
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
