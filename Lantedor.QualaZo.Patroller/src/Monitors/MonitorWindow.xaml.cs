/*
 * The window of one Patroller monitor: the task bar and notification tray along the bottom, the
 * panes above them (the reads and hits list on top, the read viewer on the left, the map or context
 * image in the centre), the current page over the panes and the
 * notifications in the top corner. Its controls bind to the monitor's PatrollerContext. Its menu
 * sends the options and suspend-reads commands through the workspace's command manager. A click on
 * an image of the read viewer goes to the Patroller with where it was made (live or review, read or
 * hit).
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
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
            m_readViewer.ImageClicked += OnReadViewerImageClicked;
            m_mapImageViewer.Initialize(workspace as IPatrollerWorkspace);

            m_notifications.ItemsSource = (workspace.Services.Get<ISlidingNotificationService>() as SlidingNotificationService)?.Notifications;
            var commandManager = workspace.Services.Get<PatrollerCommandManager>();
            if (commandManager != null)
            {
                ContextMenu = CreateCommandsMenu(commandManager);
            }
        }

        /// <summary>
        /// Shows a page over the panes, with its close button where the page service allows
        /// closing it; null shows the panes again.
        /// </summary>
        public void ShowPage(UIElement page)
        {
            m_pageHost.Content = page;
            m_pageBorder.Visibility = page == null ? Visibility.Collapsed : Visibility.Visible;
            var allowClosing = Workspace?.Services.Get<IPageService>()?.AllowClosing == true;
            m_closePageButton.Visibility = page != null && allowClosing ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Releases the task bar and the panes; the monitor closes the window itself.
        /// </summary>
        public void Dispose()
        {
            m_taskbar.Dispose();
            m_readHitListOverlay.Dispose();
            m_readViewer.ImageClicked -= OnReadViewerImageClicked;
            m_readViewer.Dispose();
            m_mapImageViewer.Dispose();
        }

        private void OnClosePageMouseDown(object sender, MouseButtonEventArgs e)
        {
            var pageService = Workspace?.Services.Get<IPageService>();
            if (pageService != null && pageService.AllowClosing)
            {
                pageService.ClosePage();
            }

            e.Handled = true;
        }

        /// <summary>
        /// Hands a click on the plate or context image to the Patroller: a hit's image in hits
        /// mode, else a read's, live or under review as the context is.
        /// </summary>
        private void OnReadViewerImageClicked(object sender, RoutedEventArgs e)
        {
            var context = DataContext as PatrollerContext;
            var read = m_readViewer.DisplayedRead;
            if (context?.Patroller == null || read == null)
                return;

            var isHit = context.Workspace.Mode == PatrollerMode.Hits;
            var source = context.IsLive
                ? (isHit ? LprImageClickedSource.LiveHit : LprImageClickedSource.LiveRead)
                : (isHit ? LprImageClickedSource.ReviewHit : LprImageClickedSource.ReviewRead);
            context.Patroller.LprImageClicked(read, source);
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
