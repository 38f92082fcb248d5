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
        /// The access rights on the Windows time do not allow changing it
        /// </summary>
        TimeDaclError = 3,

        /// <summary>
        /// An unknown error occured while checking the rights on the Windows time
        /// </summary>
        TimeDaclUnknownError = 4,

        /// <summary>
        /// The Windows date and time settings are dirty
        /// </summary>
        WindowsDateTimeSettingsAreDirty = 5,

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
