using System;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Raised through ErrorOnInitialization when a prerequisite of the system is not met (the right
    /// to set the clock, the configuration): which one, and whether the application must close.
    /// </summary>
    public class SystemPrerequisitesException : Exception
    {
        public SystemPrerequisitesException(string message, SystemPrerequisitesError prerequisitesError)
            : base(message)
        {
            PrerequisitesError = prerequisitesError;
        }

        public SystemPrerequisitesException(string message, Exception innerException, SystemPrerequisitesError prerequisitesError)
            : base(message, innerException)
        {
            PrerequisitesError = prerequisitesError;
        }

        /// <summary>
        /// Gets the prerequisite that is not met.
        /// </summary>
        public SystemPrerequisitesError PrerequisitesError { get; }

        /// <summary>
        /// Gets or sets whether the application closes once the user has read the error.
        /// </summary>
        public bool CloseApplication { get; set; } = true;
    }
}
