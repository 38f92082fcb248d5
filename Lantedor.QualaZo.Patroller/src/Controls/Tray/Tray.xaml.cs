/*
 * A user control that keeps the workspace given to Initialize as an IPatrollerWorkspace.
 */
using System.Windows;
using System.Windows.Controls;

namespace Lantedor.QualaZo.Patroller.Controls.Tray
{
    /// <summary>
    /// Interaction logic for Tray.xaml
    /// </summary>
    public partial class Tray : UserControl
    {
        protected Lantedor.QualaZo.Common.Facades.IPatrollerWorkspace Workspace { get; private set; }

        public Tray()
        {
            InitializeComponent();
        }

        public void Initialize(Lantedor.Workspace.IWorkspace workspace)
        {
            // A workspace that does not implement IPatrollerWorkspace leaves Workspace null.
            Workspace = workspace as Lantedor.QualaZo.Common.Facades.IPatrollerWorkspace;
        }

    }
}
