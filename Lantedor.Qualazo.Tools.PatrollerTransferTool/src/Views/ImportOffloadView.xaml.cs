/*
 * Builds this page's ImportOffloadViewModel from the incoming TransferInfo and frame and binds it
 * as DataContext.
 */
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Drive.UsbWatcher;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Models;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Utility;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.ViewModels;
using System.Windows.Controls;

namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.Views
{
    /// <summary>
    /// Interaction logic for ImportOffloadView.xaml
    /// </summary>
    public partial class ImportOffloadView : Page
    {
        public ImportOffloadView(TransferInfo transferInfo, Frame frame)
        {
            InitializeComponent();
            FileSystem fileSystem = new FileSystem();
            UsbDeviceWatcher watcher = new UsbDeviceWatcher();
            // Each construction makes a new FileSystem and a new UsbDeviceWatcher, so coming back
            // to this page creates fresh ones instead of reusing earlier instances.
            DataContext = new ImportOffloadViewModel(transferInfo, frame, fileSystem, watcher);
        }
    }
}
