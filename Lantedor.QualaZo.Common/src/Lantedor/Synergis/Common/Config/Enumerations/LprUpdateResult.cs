namespace Lantedor.Synergis.Common.Config.Enumerations
{
    /// <summary>
    /// An enumeration describing the result of the Lpr hot-fix.
    /// </summary>
    public enum LprUpdateResult
    {
        /// <summary>
        /// No update was performed because component is already up-to-date.
        /// </summary>
        UpToDate,

        /// <summary>
        /// Update was performed many patches/updates were applied.
        /// </summary>
        Updated,

        /// <summary>
        /// The compoenent has been rolled-back to its previous version.
        /// </summary>
        Rollback,

        /// <summary>
        /// An error has occurred while updating the component.
        /// </summary>
        UpdateError,

        /// <summary>
        /// An error occurred while performing a rollback.
        /// </summary>
        RollbackError
    }
}
