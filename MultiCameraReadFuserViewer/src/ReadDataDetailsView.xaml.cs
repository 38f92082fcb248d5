using System.Windows.Controls;

namespace MultiCameraReadFuserViewer
{
    /// <summary>
    /// Interaction logic for ReadDataDetailsView.xaml
    /// </summary>
    public partial class ReadDataDetailsView : UserControl
    {
        public ReadDataDetailsView()
        {
            // Loads the XAML layout; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
