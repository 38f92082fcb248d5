/*
 * Builds this page's PatrollerDecisionViewModel from the incoming TransferInfo and frame and binds
 * it as DataContext.
 */
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Models;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Utility;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.ViewModels;
using System.Windows.Controls;

namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.Views
{
    /// <summary>
    /// Interaction logic for PatrollerDecisionView.xaml
    /// </summary>
    public partial class PatrollerDecisionView : Page
    {
        public PatrollerDecisionView(TransferInfo transferInfo, Frame frame)
        {
            InitializeComponent();
            RegistryHelper registryHelper = new RegistryHelper();
            FileSystem fileSystem = new FileSystem();
            // Unlike ServerDecisionView, this page also gives its view model a new RegistryHelper
            // and a new FileSystem, and both are created afresh each time the page is constructed.
            DataContext = new PatrollerDecisionViewModel(transferInfo, frame, fileSystem, registryHelper);
        }
    }
}
