/*
 * The exit of the Patroller, as the Quit page and a second instance of the program ask for it: the
 * Patroller gets ready to exit (offload, devices closed) and then raises ExitReady, on which the
 * workspace shuts the program down.
 */
using Lantedor.QualaZo.Common.Facades;

namespace Lantedor.QualaZo.Patroller.Pages.QuitPage
{
    public sealed class ExitAction
    {
        private readonly IPatrollerWorkspace m_workspace;

        public ExitAction(IPatrollerWorkspace workspace)
        {
            m_workspace = workspace;
        }

        /// <summary>
        /// True while there is a Patroller that is not already exiting.
        /// </summary>
        public bool CanExecute()
        {
            return m_workspace?.Patroller != null && !m_workspace.Patroller.IsExiting;
        }

        public void Execute()
        {
            m_workspace.Patroller.PrepareExit(false);
        }
    }
}
