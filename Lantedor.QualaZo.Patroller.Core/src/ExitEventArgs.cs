using System;

namespace Lantedor.QualaZo.Patroller.Core
{
    /// <summary>
    /// Specific <see cref="EventArgs"/> used for the <see cref="VehiclesTracker.Exit"/> event
    /// </summary>
    public class ExitEventArgs : EventArgs
    {
        /// <summary>
        /// Indicates if the user requested to shutdown the application. 
        /// </summary>
        public bool Shutdown { get; private set; }
            
        /// <summary>
        /// Creates a new built instance of <see cref="ExitEventArgs"/>.
        /// </summary>
        /// <param name="shutdown">Back to welcome screen or shutdown.</param>
        public ExitEventArgs(bool shutdown)
        {
            // True means shut the application down; false means go back to the welcome screen.
            Shutdown = shutdown;
        }
    }
}
