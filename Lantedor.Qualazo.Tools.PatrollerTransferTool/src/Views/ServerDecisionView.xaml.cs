/*
 * Binds a ServerDecisionViewModel built from the incoming TransferInfo and frame. Unlike the
 * Patroller page, it passes no file-system or registry helper.
 */
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Models;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.ViewModels;
using System.Windows.Controls;

namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.Views
{
    /// <summary>
    /// Interaction logic for ServerDecisionView.xaml
    /// </summary>
    public partial class ServerDecisionView : Page
    {
        public ServerDecisionView(TransferInfo transferInfo, Frame frame)
        {
            InitializeComponent();
            DataContext = new ServerDecisionViewModel(transferInfo, frame);
        }
    }
}
