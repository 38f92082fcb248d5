namespace Lantedor.LicensePlateManagement.Common.Enumerations
{
    /// <summary>
    /// Type of update.
    /// </summary>
    public enum LprUpdateType
    {
        /// <summary>
        /// Undefined.
        /// </summary>
        None,

        /// <summary>
        /// Update is considered a hotfix.
        /// </summary>
        Hotfix,

        /// <summary>
        /// Update is considered an upgrade.
        /// </summary>
        Upgrade
    }
}
