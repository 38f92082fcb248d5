namespace Lantedor.QualaZo.Common.Facades
{
    using System;

    /// <summary>
    /// Provides arguments for the <see cref="Session.PatrollerInitializationError"/> event.
    /// </summary>
    public class PatrollerInitializationErrorEventArgs : EventArgs
    {
        #region Public Properties

        /// <summary>
        /// Gets the exception that caused the initialization to fail.
        /// </summary>
        public Exception Exception { get; }

        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PatrollerInitializationErrorEventArgs"/> class.
        /// </summary>
        /// <param name="ex">Exception that caused the initialization to fail.</param>
        public PatrollerInitializationErrorEventArgs(Exception ex)
        {
            // ex is stored without a null check, so handlers should allow Exception to be null.
            Exception = ex;
        }

        #endregion Constructors
    }
}
