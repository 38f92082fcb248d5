/*
 * Shared status flags for the main window: one records whether an error message is shown, and one
 * records whether configuration changes need a restart. A ConfigurationChanged event is raised
 * when certain settings change.
 */
using System;
using Lantedor.QualaZo.Common.Infrastructure.Interfaces;

namespace Lantedor.QualaZo.Patroller.Core
{
	public interface IStatusService : IService
	{
		/// <summary>
		/// Keeps track of the error message at the bottom of the main window
		/// </summary>
		bool ErrorMessageDetected
		{
			get;
			// Settable by any holder of the service, so one component can raise the error flag and
			// another can clear it.
			set;
		}

        /// <summary>
        /// True when the configuration object has been changed and the application needs to be restarted
        /// </summary>
        bool DirtyConfiguration
        {
            get;
            // Once set, the application needs a restart before the changed configuration takes
            // effect.
            set;
        }

		/// <summary>
		/// Status of the running patroller, such as the current user session
		/// </summary>
		PatrollerStatus Status { get; }

		/// <summary>
		/// Configuration event handler when certain settings are changed
		/// </summary>
		event EventHandler ConfigurationChanged;
	}
}
