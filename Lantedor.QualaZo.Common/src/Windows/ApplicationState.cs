/*
 * Holds one process-wide minimized flag and announces its transitions. Setting IsMinimized to a
 * different value raises Minimized for true or Restored for false. Setting the same value again
 * raises nothing, so repeated writes can't produce duplicate notifications.
 */
using System;
using System.Windows.Forms;

namespace Lantedor.QualaZo.Common.Windows
{
    /// <summary>
    /// Provides a set of properties related to the state of the application daemon.
    /// </summary>
    public static class ApplicationState
    {
        #region Fields

        private static bool s_isMinimized;

        #endregion


        #region Events

        public static event EventHandler Minimized;
        public static event EventHandler Restored;

        #endregion


        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the application is minimized to the system tray.
        /// </summary>
        /// <remarks>
        /// This property should not be set by the application itself, as it will always
        /// hold the proper status. In the current build state, only a few special
        /// messages from external applications are supposed to set this value.
        /// </remarks>
        public static bool IsMinimized
        {
            get
            {
                return s_isMinimized;
            }
            set
            {
                if (s_isMinimized == value)
                    return;

                s_isMinimized = value;
                if (s_isMinimized)
                    OnMinimized();
                else
                    OnRestored();
            }
        }

        #endregion


        #region Methods

        // Raises the Minimized event.
        private static void OnMinimized()
        {
            // Copying the delegate first means a handler removed on another thread between the
            // check and the call can't leave a null to invoke.
            var handler = Minimized;

            if (handler != null)
            {
                // A static event has no instance, so the type object is passed as sender; handlers
                // run synchronously on the thread that set IsMinimized.
                handler(typeof(ApplicationState), EventArgs.Empty);
            }
        }

        // Raises the Restored event.
        private static void OnRestored()
        {
            var handler = Restored;

            if (handler != null)
            {
                handler(typeof(ApplicationState), EventArgs.Empty);
            }
        }

        #endregion
    }
}
