using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.Workspace;
using Lantedor.Workspace.Tasks;

namespace Lantedor.QualaZo.Patroller.Controls.Taskbar
{
    /// <summary>
    /// Interaction logic for Taskbar.xaml
    /// </summary>
    public partial class Taskbar : UserControl, IDisposable
    {
        /// <summary>
        /// Gets the workspace implemented by the patroller module.
        /// </summary>
        protected IPatrollerWorkspace Workspace { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Taskbar"/> class.
        /// </summary>
        public Taskbar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Releases all resources used by the <see cref="Taskbar"/> object.
        /// </summary>
        public void Dispose()
        {
        }
        
        /// <summary>
        /// Occurs when the user clicks on the hit button in the task bar.
        /// </summary>
        private void OnButtonHitsClicked(object sender, RoutedEventArgs e)
        {
            MessageManager.This.PostInfo("User Action", "Hits task button clicked.");
            // Clicking while hits are shown is logged but not skipped; the mode and pending-hits
            // flag are set again anyway.
            if (Workspace.Mode == PatrollerMode.Hits)
            {
                MessageManager.This.PostDebug("Patroller", "Hits are already displayed. Action ignored.");
            }
            Workspace.Mode = PatrollerMode.Hits;
            // The pending-hits flag is set only when the data context is a patroller context;
            // otherwise only the mode changes.
            if (DataContext is IPatrollerContext context)
            {
                context.ShowPendingHits = true;
            }
        }

        /// <summary>
        /// Occurs when the user clicks on one of the button created by the <see cref="Taskbar"/> module for its tasks.
        /// </summary>
        private void OnTaskClick(object sender, RoutedEventArgs e)
        {
            // Shared by taskbar buttons and context-menu items, so the task comes from the
            // sender's data context rather than the sender type.
            if (sender is FrameworkElement element)
            {
                // Get the task object from the button's data context.
                if (element.DataContext is ITaskExtension task)
                {
                    var result = task.Execute(task.Name);
                    // A false result logs a warning; true logs only at debug level.
                    if (result == false)
                    {
                        MessageManager.This.PostWarning("Patroller", $"Execution of task '{task.Name}' failed.");
                    }
                    else
                    {
                        MessageManager.This.PostDebug("Patroller", $"Execution of task '{task.Name}' succeeded.");
                    }
                }
            }
        }

        /// <summary>
        /// Occurs when the user clicks on a button in the menu of a task button.
        /// </summary>
        private void OnTaskGroupClick(object sender, RoutedEventArgs e)
        {
            if (!(sender is Button button))
            {
                return;
            }
            var contextMenu = button.ContextMenu;
            if (contextMenu != null)
            {
                // Opens the task group's menu below its button on a left click instead of waiting
                // for a right click.
                contextMenu.PlacementTarget = button;
                contextMenu.Placement = PlacementMode.Bottom;
                contextMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// Initializes the taskbar.
        /// </summary>
        /// <param name="workspace">The workspace.</param>
        public void Initialize(IWorkspace workspace)
        {
            // Any workspace that is not a patroller workspace, including null, is rejected with an
            // ArgumentNullException.
            if (!(workspace is IPatrollerWorkspace))
            {
                throw new ArgumentNullException();
            }

            Workspace = (IPatrollerWorkspace)workspace;
        }
    }
}
