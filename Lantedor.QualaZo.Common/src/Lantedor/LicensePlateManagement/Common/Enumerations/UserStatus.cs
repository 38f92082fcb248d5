namespace Lantedor.LicensePlateManagement.Common.Enumerations
{
    /// <summary>
    /// Describes the patroller user status.
    /// </summary>
    public enum UserStatus
    {
        /// <summary>
        /// User is active.
        /// </summary>
        Activated,

        /// <summary>
        /// User is inactive.
        /// </summary>
        Deactivated,

        /// <summary>
        /// User is actif.
        /// </summary>
        IsActif
    }
}
