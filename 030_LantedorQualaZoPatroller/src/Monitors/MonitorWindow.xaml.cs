/*
 * The window of one Patroller monitor: the task bar and notification tray along the bottom, and
 * the pages above them. Its controls bind to the monitor's PatrollerContext.
 */
using System;
using Lantedor.Workspace;
using Lantedor.Workspace.Monitors;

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
        }

        /// <summary>
        /// Releases the task bar; the monitor closes the window itself.
        /// </summary>
        public void Dispose()
        {
            m_taskbar.Dispose();
        }
    }
}
