/*
 * Wraps one screen as a workspace monitor: records whether it is the primary screen and its id,
 * then builds a MonitorWindow for that screen and publishes it as the monitor's Window.
 */
using System.Windows.Forms;
using Lantedor.Workspace;
using Lantedor.Workspace.Monitors;

namespace Lantedor.QualaZo.PatrollerConfigTool.Monitors
{
    public class Monitor : MonitorBase
    {
        #region Fields

        private MonitorWindow m_window;

        #endregion

        /// <summary>
        /// Window stays unset until this runs, and Workspace.CreateMonitor calls it right after
        /// construction.
        /// </summary>
        public void Initialize(IWorkspace workspace, int uniqueId, Screen screen)
        {
            Initialize(workspace);

            IsDefault = screen.Primary;
            UniqueId = uniqueId;

            m_window = new MonitorWindow();
            m_window.Initialize(Workspace, this, screen);

            Window = m_window;
        }

        #region Methods

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing && m_window != null)
            {
                m_window = null;
                Window = null;
            }
        }

        #endregion
    }
}
