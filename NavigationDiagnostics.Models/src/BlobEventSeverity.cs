/*
 * Lower codes are more severe: 0 is critical and 3 is informational.
 */
namespace NavigationDiagnostics.Models
{
    public enum BlobEventSeverity
    {
        EVT_LVL_CRITICAL = 0,
        EVT_LVL_ERROR = 1,
        EVT_LVL_WARNING = 2,
        EVT_LVL_INFO = 3
    }
}
