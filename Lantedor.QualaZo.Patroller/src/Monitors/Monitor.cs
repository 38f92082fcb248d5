/*
 * One screen of the Patroller workspace: its window and the context the window's controls bind to.
 * Workspace.CreateMonitor builds it and calls Initialize right away. The default monitor registers
 * the workspace services that show on its window: the pages, the notifications and the command
 * manager that its menu sends commands through, and the reads/hits and map-object services that the
 * window's panes look up.
 */
using System;
using System.Windows.Forms;
using Lantedor.QualaZo.Patroller.Common;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Patroller.Services;
using Lantedor.Workspace;
using Lantedor.Workspace.Monitors;

namespace Lantedor.QualaZo.Patroller.Monitors
{
    public sealed class Monitor : MonitorBase
    {
        private MonitorWindow m_window;

        /// <summary>
        /// Gets the context of this monitor; null until Initialize.
        /// </summary>
        public PatrollerContext Context { get; private set; }

        public void Initialize(IWorkspace workspace, int uniqueId, Screen screen)
        {
            Initialize(workspace);

            IsDefault = screen.Primary;
            UniqueId = uniqueId;

            m_window = new MonitorWindow();
            if (IsDefault && workspace is Lantedor.Workspace.Workspace framework && framework.Services.Get<IPageService>() == null)
            {
                framework.Services.Add(new PageService(framework, m_window));
                framework.Services.Add(new SlidingNotificationService(TimeSpan.FromSeconds(5)));
                framework.Services.Add(new PatrollerCommandManager(framework));
                framework.Services.Add(new ReadsHitsService((workspace as IPatrollerWorkspace)?.Patroller));
                framework.Services.Add(new MapObjectBuilderService());
            }

            Context = new PatrollerContext(workspace as IPatrollerWorkspace, this, m_window);
            m_window.Initialize(workspace, this, screen, Context);

            Window = m_window;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing && m_window != null)
            {
                m_window.Dispose();
                m_window = null;
                Window = null;
            }
        }
    }
}
