/*
 * The window of one Patroller monitor: the task bar and notification tray along the bottom, the
 * panes above them (the reads and hits list on top, the read viewer on the left, the map or context
 * image in the centre), the current page over the panes and the
 * notifications in the top corner. Its controls bind to the monitor's PatrollerContext. Its menu
 * sends the options and suspend-reads commands through the workspace's command manager.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Patroller.Common;
using WorkspaceCommands = Lantedor.QualaZo.Patroller.Common.Commands.WorkspaceCommands;
using Lantedor.Workspace;
using Lantedor.Workspace.Monitors;
using Strings = Lantedor.QualaZo.Resource.Strings.Language;

namespace Lantedor.QualaZo.Patroller.Monitors
{
    public sealed partial class MonitorWindow : IDisposable
    {
        public MonitorWindow()
        {
            InitializeComponent();
        }

        public void Initialize(IWorkspace workspace, MonitorBase monitor, System.Windows.Forms.Screen screen, PatrollerContext context)
        {
            Initialize(workspace);
            ApplyMonitorConfiguration(monitor, screen);
            ApplyBackgroundImage();

            DataContext = context;
            m_taskbar.Initialize(workspace);
            m_tray.Initialize(workspace);

            // The panes read the context (their DataContext) as they initialize.
            m_readHitListOverlay.Initialize(workspace);
            m_readViewer.Initialize(workspace);
            m_mapImageViewer.Initialize(workspace as IPatrollerWorkspace);

            m_notifications.ItemsSource = (workspace.Services.Get<ISlidingNotificationService>() as SlidingNotificationService)?.Notifications;
            var commandManager = workspace.Services.Get<PatrollerCommandManager>();
            if (commandManager != null)
            {
                ContextMenu = CreateCommandsMenu(commandManager);
            }
        }

        /// <summary>
        /// Shows a page over the panes; null shows the panes again.
        /// </summary>
        public void ShowPage(UIElement page)
        {
            m_pageHost.Content = page;
            m_pageBorder.Visibility = page == null ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Releases the task bar and the panes; the monitor closes the window itself.
        /// </summary>
        public void Dispose()
        {
            m_taskbar.Dispose();
            m_readHitListOverlay.Dispose();
            m_readViewer.Dispose();
            m_mapImageViewer.Dispose();
        }

        private static ContextMenu CreateCommandsMenu(PatrollerCommandManager commandManager)
        {
            var menu = new ContextMenu();
            var commands = new[] { WorkspaceCommands.DisplayOptions, WorkspaceCommands.SuspendReads };
            var headers = new[] { Strings.STE_LABEL_OPTIONS, Strings.STE_ACTION_SUSPEND_READS };
            for (var index = 0; index < commands.Length; index++)
            {
                var commandId = commands[index];
                var item = new MenuItem { Header = headers[index] };
                item.Click += (sender, e) => commandManager.DispatchCommand(commandId, null);
                menu.Items.Add(item);
            }

            // Each command is evaluated as the menu opens: whether it may run, and the name it shows.
            menu.Opened += (sender, e) =>
            {
                for (var index = 0; index < commands.Length; index++)
                {
                    var evaluation = commandManager.Evaluate(commands[index]);
                    var item = (MenuItem)menu.Items[index];
                    item.IsEnabled = evaluation.CanExecute;
                    if (!string.IsNullOrEmpty(evaluation.OverridenName))
                    {
                        item.Header = evaluation.OverridenName;
                    }
                }
            };
            return menu;
        }
    }
}
