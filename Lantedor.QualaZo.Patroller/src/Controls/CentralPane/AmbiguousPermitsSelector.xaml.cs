/*
 * Code-behind for a WPF user control whose layout lives in the matching XAML file.
 */
using System.Windows;
using System.Windows.Controls;

namespace Lantedor.QualaZo.Patroller.Controls.CentralPane
{
    /// <summary>
    /// Interaction logic for AmbiguousPermitsSelector.xaml
    /// </summary>
    public partial class AmbiguousPermitsSelector : UserControl
    {
        public AmbiguousPermitsSelector()
        {
            // Any code added to this constructor that touches markup elements must come after this
            // call.
            InitializeComponent();
        }
    }
}
