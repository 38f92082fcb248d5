namespace Lantedor.QualaZo.Common.Diagnostics.Audit
{
    /// <summary>
    /// enumeration of the possible actions that the audit trail creator can ask.
    /// </summary>
    public enum AuditTrailActionType
    {
        /// <summary>
        /// Values are implicit, so new actions must be appended to keep existing numbers.
        /// </summary>
        EditPlate,
        AddNewWantedPlate,
        AddManualCapture,
        SearchPlate,
        Logon,
        Logoff,
        HotlistDownloadInfos,
        OffloadData,
        /// <summary>
        /// Two later actions follow; inserting before them would shift their values.
        /// </summary>
        HitGenerated,
        /// <summary>
        /// Delete new wanted plate.
        /// </summary>
        DeleteNewWantedPlate,
        /// <summary>
        /// Edit new wanted plate.
        /// </summary>
        EditNewWantedPlate,
        AdvancedSearch,
    }
}
