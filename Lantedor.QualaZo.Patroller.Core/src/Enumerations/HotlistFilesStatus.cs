namespace Lantedor.QualaZo.Patroller.Core.Enumerations
{
    /// <summary>
    /// Describes the status of the files downloaded from Security Center.
    /// </summary>
    public enum HotlistFilesStatus
    {
        /// <summary>
        /// The downloading process has not started, all files are unknown.
        /// </summary>
        NotStarted = 0,

        /// <summary>
        /// Files are being downloaded.
        /// </summary>
        Downloading = 1,

        /// <summary>
        /// We are parsing the handled file types
        /// </summary>
        Parsing = 2,

        /// <summary>
        /// The downloading process has completed.
        /// </summary>
        Completed = 3,

        /// <summary>
        /// An error occurred in one of the files that we handled.
        /// </summary>
        Error = 4
    }
}
