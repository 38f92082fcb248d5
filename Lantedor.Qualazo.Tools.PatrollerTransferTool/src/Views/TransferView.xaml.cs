/*
 * Builds the transfer page, whose bindings read from a TransferViewModel built from the given
 * transfer details and frame.
 */
using System.Windows.Controls;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Models;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.ViewModels;

namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.Views
{
    /// <summary>
    /// Interaction logic for TransferView.xaml
    /// </summary>
    public partial class TransferView : Page
    {
        public TransferView(TransferInfo transferInfo, Frame frame)
        {
            InitializeComponent();

            // Each page instance gets its own view model, and the frame is handed to it unchanged.
            DataContext = new TransferViewModel(transferInfo, frame);
        }
    }
}
