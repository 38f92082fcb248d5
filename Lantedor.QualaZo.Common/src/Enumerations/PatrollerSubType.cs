#region Using Directives
using System;
#endregion Using Directives

namespace Lantedor.QualaZo.Common.Enumerations
{
    /// <summary>
    /// Defines all patroller types
    /// </summary>
    /// <remarks>
    /// Do not modify the values since they represent set bits (2^ and combinations)
    /// Some functions depend on the fact that only one bit is set.
    /// Adding new values is safe though.
    /// </remarks>
    [System.Flags]
    public enum PatrollerSubType : ushort
    {
        /// <summary>
        /// No Type
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_NONE")]
        None = 0,

        /// <summary>
        /// Legacy (AV4 - No Rules / Lookups)
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_PATROLLERTYPE_LEGACY")]
        Legacy = 1 << 0,


        /// <summary>
        /// LPR camera only (AV4 - No Rules / Lookups)
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_PATROLLERTYPE_SUPPORTS_MAPINFO")]
        SupportsMapInfo = 1 << 1,

        /// <summary>
        /// Law Enforcement
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_PATROLLERTYPE_LAW_ENFORCEMENT")]
        LawEnforcement = 1 << 2,

        /// <summary>
        /// Parking Enforcement or University Parking Enforcement
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_PATROLLERTYPE_CITY_PARKING_ENFORCEMENT")]
        CityParkingEnforcement = 1 << 3,

        /// <summary>
        /// Parking Enforcement or University Parking Enforcement
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_PATROLLERTYPE_UNIVERSITY_PARKING_ENFORCEMENT")]
        UniversityParkingEnforcement = 1 << 4,

        /// <summary>
        /// Ghost (AV4 - Rules only)
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_PATROLLERTYPE_GHOST")]
        Ghost = 1 << 5,

        /// <summary>
        /// Parking enforcement essential
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_PATROLLERTYPE_PARKING_ENFORCEMENT_ESSENTIAL")]
        ParkingEnforcementEssential = CityParkingEnforcement | Ghost,

        /// <summary>
        /// MLPI
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_PATROLLERTYPE_MOBILE_LICENSE_PLATE_INVENTORY")]
        MobileLicensePlateInventory = 1 << 6,

        /// <summary>
        /// MotoScan
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_PATROLLERTYPE_MOTOSCAN")]
        Motoscan = MobileLicensePlateInventory | Ghost,

        /// <summary>
        /// Simulator
        /// </summary>
        Simulator = 1 << 7,

        /// <summary>
        /// Overtime enforcement
        /// </summary>
        OvertimeEnforcement = 1 << 8,

        /// <summary>
        /// Restriction enforcement
        /// </summary>
        RestrictionEnforcement = 1 << 9,

        /// <summary>
        /// Parking enforcement
        /// </summary>
        ParkingEnforcement = 1 << 10
    }
}
