using System.Windows;
using System.Windows.Media;
using Lantedor.Workspace.Monitors.Notifications;
using Lantedor.Workspace.Monitors;
using Lantedor.Workspace.Options;
using Lantedor.Workspace.Pages;

namespace Lantedor.QualaZo.Patroller.Common
{
    /// <summary>
    /// Contextual information regarding the monitor window that owns a certain object.
    /// </summary>
    public interface IMonitorContext
    {
        /// <summary>
        /// Gets the context extension.
        /// </summary>
        IMonitorContextExtension this[string name] { get; set; }

        /// <summary>
        /// Gets or sets the background to paint the window.
        /// </summary>
        Brush Background { get; set; }

        /// <summary>
        /// Gets whether the application is in offline mode that grants access to libraries.
        /// </summary>
        bool IsOfflineMode { get; }

        /// <summary>
        /// Gets the owner monitor.
        /// </summary>
        IMonitor Monitor { get; }

        /// <summary>
        /// Gets the notification tray. Used for registering tray item controls.
        /// </summary>
        INotificationTrayCollection NotificationsTray { get; }

        /// <summary>
        /// Gets the options collection.
        /// </summary>
        IOptionsCollection Options { get; }

        /// <summary>
        /// Gets the monitor pages collection.
        /// </summary>
        IPageCollection Pages { get; }

        /// <summary>
        /// Gets the owner window.
        /// </summary>
        Window Window { get; }

        /// <summary>
        /// Gets the owner workspace.
        /// </summary>
        Commands.IWorkspace Workspace { get; }
    }
}
