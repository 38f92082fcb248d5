namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Describes the error that can occur when checking for system prerequisites
    /// </summary>
    public enum SystemPrerequisitesError
    {
        /// <summary>
        /// An error occured while reading the prerequisites file
        /// </summary>
        CheckTimePrivilegeError = 0,

        /// <summary>
        /// An unknown error occured while trying to check for prerequisites
        /// </summary>
        CheckTimeUnknownError = 1,

        /// <summary>
        /// One or more component was not configured correctly
        /// </summary>
        CheckConfiguration = 2,

        /// <summary>
        /// The Windows time could not be set
        /// </summary>
        SetTimeFailed = 6,

        /// <summary>
        /// The user lacks the privileges to change the Windows time
        /// </summary>
        InsufficientPrivileges = 7,
    }
}
