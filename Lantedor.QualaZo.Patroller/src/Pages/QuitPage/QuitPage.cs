/*
 * The Quit page, shown when a CurbSense user cancels the log-on or is logged off: its one button
 * exits the Patroller through ExitAction.
 */
using System.Windows;
using System.Windows.Controls;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Patroller.Common.Tasks;
using Lantedor.Workspace;
using Lantedor.Workspace.Pages;
using Strings = Lantedor.QualaZo.Resource.Strings.Language;

namespace Lantedor.QualaZo.Patroller.Pages.QuitPage
{
    [Task(TaskGuids.Patroller.QuitString, "STE_LABEL_QUIT", "{00000000-0000-0000-0000-000000000000}")]
    public sealed class QuitPage : UserControl, IPage
    {
        public QuitPage(IWorkspace workspace)
        {
            var exitAction = new ExitAction(workspace as IPatrollerWorkspace);
            var button = new Button { Content = Strings.STE_LABEL_EXIT, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
            button.Click += (sender, e) =>
            {
                if (exitAction.CanExecute())
                {
                    exitAction.Execute();
                }
            };
            Content = button;
        }
    }
}
