/*
 * Maps each numeric source code, 0 through 9, to the name of the subsystem that raised the event.
 */
namespace NavigationDiagnostics.Models
{
    public enum BlobEventSource
    {
        EVT_SRC_ODOMETER = 0,
        EVT_SRC_RFID = 1,
        EVT_SRC_SPEEDPULSE = 2,
        EVT_SRC_GPS = 3,
        EVT_SRC_CFG_WRITE = 4,
        EVT_SRC_CFG_READ = 5,
        EVT_SRC_CFG_SETUP = 6,
        EVT_SRC_MONITOR = 7,
        EVT_SRC_MAIN = 8,
        EVT_SRC_CAN = 9
    }
}
