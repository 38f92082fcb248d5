/*
 * Binds a LocationViewModel that receives only the frame; no TransferInfo is created or passed at
 * this step.
 */
using Lantedor.Qualazo.Tools.PatrollerTransferTool.ViewModels;
using System.Windows.Controls;

namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.Views
{
    /// <summary>
    /// Interaction logic for LocationView.xaml
    /// </summary>
    public partial class LocationView : Page
    {
        public LocationView(Frame frame)
        {
            InitializeComponent();

            DataContext = new LocationViewModel(frame);
        }
    }
}
