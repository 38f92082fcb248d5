using System;
using System.Windows;
using System.Windows.Forms;
using Window = System.Windows.Window;

namespace Lantedor.QualaZo.Patroller.Common
{
    /// <summary>
    /// Represents the monitor window containing the application interface.
    /// </summary>
    public interface IMonitorWindow : IDisposable
    {
        /// <summary>
        /// Gets/sets the message to flash in the monitor window.
        /// </summary>
        /// <remarks>If the string is null or empty the ticker text will not be made visible.</remarks>
        string FadingMessage { get; set; }

        /// <summary>
        /// Gets a boolean specifying whether the window is active.
        /// </summary>
        bool IsActive { get; }

        /// <summary>
        /// Gets/sets a boolean specifying whether the video is displayed in full screen mode.
        /// </summary>
        bool IsFullscreenVideo { get; set; }

        /// <summary>
        /// Gets a boolean specifying whether the monitor window is in fullscreen mode.
        /// </summary>
        bool IsFullscreen { get; set; }

        /// <summary>
        /// Gets a boolean specifying whether the smart tile is visible or not.
        /// </summary>
        bool IsHomePageVisible { get; }

        /// <summary>
        /// Gets the owner of the monitor window.
        /// </summary>
        Lantedor.Workspace.Monitors.IMonitor Monitor { get; }

        /// <summary>
        /// Gets/sets the owner of the window.
        /// </summary>
        Window Owner { get; set; }

        /// <summary>
        /// Occurs when the monitor window is activated.
        /// </summary>
        event EventHandler Activated;

        /// <summary>
        /// Occurs when the monitor window is deactivated.
        /// </summary>
        event EventHandler Deactivated;

        /// <summary>
        /// Occurs when the monitor window is closing.
        /// </summary>
        event System.ComponentModel.CancelEventHandler Closing;

        /// <summary>
        /// Occurs when the window transitions to or from full screen state.
        /// </summary>
        event EventHandler<IsFullscreenChangedEventArgs> IsFullscreenChanged;

        /// <summary>
        /// Initializes the Monitor Window.
        /// </summary>
        void Initialize(Workspace.IWorkspace workspace, Workspace.Monitors.IMonitor monitor, Screen screen);

        /// <summary>
        /// Hide the smart tile.
        /// </summary>
        void HideHomePage();

        /// <summary>
        /// Show the monitor window.
        /// </summary>
        /// <remarks>This should only be used if the window was opened as a registered workspace window. Otherwise, use ShowDialog instead.</remarks>
        void Show();

        /// <summary>
        /// Shows the smart tile.
        /// </summary>
        void ShowHomePage();
    }
}
