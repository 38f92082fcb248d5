using System.Windows;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Patroller.Common.Tasks;
using Lantedor.QualaZo.Resource.Strings;
using Lantedor.Workspace;
using Lantedor.Workspace.Pages;

namespace Lantedor.QualaZo.Patroller.Pages
{
    /// <summary>
    /// Asks the user to confirm deleting a read, then deletes it.
    /// </summary>
    [Task(TaskGuids.Patroller.ConfirmDeleteReadString, "STE_LABEL_DELETE_READ", "{00000000-0000-0000-0000-000000000000}")]
    public sealed class ConfirmDeleteReadPresenter : PageBase
    {
        private readonly IPatrollerWorkspace m_workspace;

        public ConfirmDeleteReadPresenter(IWorkspace workspace)
        {
            m_workspace = workspace as IPatrollerWorkspace;
        }

        public Read Read { get; set; }

        public bool? ShowDialog()
        {
            if (Read == null)
                return false;

            var answer = MessageBox.Show(Language.STE_MESSAGE_CONFIRM_DELETE_READ, Language.STE_LABEL_DELETE_READ, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (answer != MessageBoxResult.Yes)
                return false;

            m_workspace.Patroller.DeleteRead(Read as LightRead ?? new LightRead(Read));
            return true;
        }
    }
}
