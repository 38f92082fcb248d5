namespace Lantedor.QualaZo.Common.Identity
{
    /// <summary>
    ///The status of an User.
    /// Actif,
    /// Inactif,
    /// Locked
    /// </summary>
    public enum UserStatus
    {
        /// <summary>
        /// Values are explicit, so they can be stored and compared as integers; keep them fixed.
        /// </summary>
        Actif=0,
        Inactif=1,
        Locked=2
    }
}
