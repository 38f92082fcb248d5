/*
 * Identifies which kind of executable or process is involved, stored as a byte. Every member has
 * an explicit value, so source order does not affect the numbers. The values run without gaps from
 * 0 to 27, then jump to 100 for UnKnown, all inside the byte range of 0 to 255.
 */
namespace Lantedor.LicensePlateManagement.Common.Enumerations
{
    /// <summary>
    /// This enum is used to identify the different Security Center executable or process.
    /// </summary>
    public enum SecurityCenterApplicationType : byte
    {
        /// <summary>
        /// Datastore process
        /// </summary>
        Datastore = 0,

        /// <summary>
        /// Test process
        /// </summary>
        Test = 1,

        /// <summary>
        /// ConfigTool application
        /// </summary>
        ConfigTool = 2,

        /// <summary>
        /// Integration server
        /// </summary>
        Controller = 3,

        /// <summary>
        /// SecurityDesk application
        /// </summary>
        SecurityDesk = 4,

        /// <summary>
        /// Administration tool (setup stuff of an SC system)
        /// </summary>
        AdminTool = 5,

        /// <summary>
        /// System tray
        /// </summary>
        WDTray = 6,

        /// <summary>
        /// Service for the system tray
        /// </summary>
        WDService = 7,

        /// <summary>
        /// .NET SDK
        /// </summary>
        SDK = 8,

        /// <summary>
        /// Macro manager for access remote datastore
        /// </summary>
        AccessDatastoreMacroManager = 9,

        /// <summary>
        /// AlarmAction is 10 and UnitSimulator is 11, continuing directly after
        /// AccessDatastoreMacroManager at 9.
        /// </summary>
        AlarmAction = 10,

        UnitSimulator = 11,

        /// <summary>
        /// Role controller
        /// </summary>
        RoleController = 12,

        /// <summary>
        /// Integration service
        /// </summary>
        IntegrationService = 13,

        /// <summary>
        /// web client
        /// </summary>
        WebClient = 14,

        /// <summary>
        /// Federation (15) and RoamingFederation (16) are separate values, not combinable flags,
        /// since this enum has no Flags attribute.
        /// </summary>
        Federation = 15,
        RoamingFederation = 16,

        /// <summary>
        /// SecurityDeskSimulator at 17 and UnitEmulator at 18 fill the values between the
        /// federation members and Patroller at 19.
        /// </summary>
        SecurityDeskSimulator = 17,

        UnitEmulator = 18,

        Patroller = 19,

        ServerManager = 20,

        RoleModule = 21,
        MigrationTool = 22,

        /// <summary>
        /// MobileServer is 23 and MobileServerSlave is 24; ImportTool follows at 25.
        /// </summary>
        MobileServer = 23,
        MobileServerSlave = 24,

        /// <summary>
        /// Import tool
        /// </summary>
        ImportTool = 25,

        /// <summary>
        /// Patroller Config Tool.
        /// </summary>
        PatrollerConfigTool = 26,

        /// <summary>
        /// Mobile client (Mobile for Android).
        /// </summary>
        MobileClient = 27,

        /// <summary>
        /// Unknown type
        /// </summary>
        UnKnown = 100
    }
}
