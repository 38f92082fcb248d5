/*
 * Gives each audited action a fixed explicit number from 0 to 10; a new action needs an unused
 * value so existing numbers keep their meaning.
 */
namespace QualaZo.Common.Utilities.AuditTrails
{
    /// <summary>
    /// List of actions that can happen
    /// </summary>
    public enum AuditTrailActionType
    {
        EditPlate = 0,
        AddNewWantedPlate = 1,
        AddManualCapture = 2,
        SearchPlate = 3,
        Logon = 4,
        Logoff = 5,
        HotlistDownoadInfos = 6,
        OffloadData = 7,
        HitGenerated = 8,
        DeleteNewWantedPlate = 9,
        EditNewWantedPlate = 10
    }
}
