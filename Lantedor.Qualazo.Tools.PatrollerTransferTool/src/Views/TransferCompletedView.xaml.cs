/*
 * Binds a TransferCompletedViewModel that gets only the TransferInfo; unlike the earlier pages, no
 * frame is passed to it from here.
 */
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Models;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.ViewModels;
using System.Windows.Controls;

namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.Views
{
    /// <summary>
    /// Interaction logic for TransferCompletedView.xaml
    /// </summary>
    public partial class TransferCompletedView : Page
    {
        public TransferCompletedView(TransferInfo transferInfo)
        {
            InitializeComponent();
            DataContext = new TransferCompletedViewModel(transferInfo);
        }
    }
}
