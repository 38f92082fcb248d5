#region Using Directives

using System;

#endregion Using Directives

namespace Lantedor.QualaZo.Common.Enumerations
{
    /// <summary>
    /// Describes the installation type of the patroller.
    /// When adding new elements make sure to check if you need to modify the ToSerialNumberString() function in PatrollerConfiguration.cs
    /// </summary>
    /// <remarks>
    /// Some functions depend on the fact that 1,2,4,8,16, etc are used.
    /// Before adding new elements check all the usage scenarios of this.
    /// </remarks>
    [Flags]
    public enum PatrollerInstallationType
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0,
        /// <summary>
        /// Supports SupportsMapInfo
        /// </summary>
        SupportsMapInfo = 1,
        /// <summary>
        /// Law Enforcement
        /// </summary>
        LawEnforcement = 2,
        /// <summary>
        /// City Parking Enforcement
        /// </summary>
        CityParkingEnforcement = 4,
        /// <summary>
        /// City Parking Enforcement with navigation wheels
        /// </summary>
        CityParkingEnforcementWithWheelImaging = 8,
        /// <summary>
        /// University Parking Enforcement
        /// </summary>
        UniversityParkingEnforcement = 16,

        /// <summary>
        /// Mobile license plate inventory
        /// </summary>
        MobileLicensePlateInventory = 32,

        /// <summary>
        /// Patroller simulator
        /// </summary>
        Simulator = 64,

        /// <summary>
        /// Patroller = Manager, no connectivity
        /// </summary>
        Standalone = 128,

        /// <summary>
        /// MotoScan
        /// </summary>
        MotoScan = 256,

        /// <summary>
        /// Parking enforcement essential installation
        /// </summary>
        ParkingEnforcementEssential = 512,

        /// <summary>
        /// Sensor wires installation
        /// </summary>
        CurbSense = 1024,
        LPR2Numeric = 2048,
        MobileGSecGRfidStack = 4096,

        /// <summary>
        /// Trunk installation (no output pin is pulsed on accepted hits)
        /// </summary>
        Trunk = 8192
    }
}
