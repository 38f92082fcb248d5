namespace Lantedor.QualaZo.Patroller.Core.Enumerations
{
    /// <summary>
    /// Represents the update status of a given component.
    /// </summary>
    public enum UpdateStatus
    {
        /// <summary>
        /// The component is up to date and doesn't need to be updated.
        /// </summary>
        UpToDate = 0,

        /// <summary>
        /// The update is currently being downloaded.
        /// </summary>
        Downloading = 1,

        /// <summary>
        /// The update has been downloaded on the patroller and is ready to be installed.
        /// </summary>
        ReadyToUpdate = 2,

        /// <summary>
        /// The update is currently meing installed.
        /// </summary>
        Installing = 3
    }
}
