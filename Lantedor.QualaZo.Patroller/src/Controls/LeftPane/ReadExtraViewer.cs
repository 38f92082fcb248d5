using System.Windows;
using System.Windows.Controls;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.Workspace;

namespace Lantedor.QualaZo.Patroller.Controls.LeftPane
{
    /// <summary>
    /// The extra information of the read on display (permit, zone, user), shown under the read
    /// details of the read viewer. Its data context is the read viewer's, so it shows the
    /// displayed read of the patroller context.
    /// </summary>
    public class ReadExtraViewer : UserControl
    {
        private readonly TextBlock m_permit = new TextBlock();
        private readonly TextBlock m_zone = new TextBlock();
        private readonly TextBlock m_user = new TextBlock();

        public ReadExtraViewer()
        {
            var panel = new StackPanel();
            panel.Children.Add(m_permit);
            panel.Children.Add(m_zone);
            panel.Children.Add(m_user);
            Content = panel;
            m_permit.SetBinding(TextBlock.TextProperty, "DisplayedRead.PermitName");
            m_zone.SetBinding(TextBlock.TextProperty, "DisplayedRead.ZoneFullname");
            m_user.SetBinding(TextBlock.TextProperty, "DisplayedRead.UserName");
        }

        public IPatrollerWorkspace Workspace { get; private set; }

        public void Initialize(IWorkspace workspace)
        {
            Workspace = workspace as IPatrollerWorkspace;
        }
    }
}
