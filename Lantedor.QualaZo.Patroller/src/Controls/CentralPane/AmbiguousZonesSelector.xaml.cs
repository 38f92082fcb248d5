/*
 * A WPF user control defined by its XAML, with only the generated loader called here.
 */
using System.Windows;
using System.Windows.Controls;

namespace Lantedor.QualaZo.Patroller.Controls.CentralPane
{
    /// <summary>
    /// Interaction logic for AmbiguousZonesSelector.xaml
    /// </summary>
    public partial class AmbiguousZonesSelector : UserControl
    {
        public AmbiguousZonesSelector()
        {
            // This loads the compiled markup and connects any named elements to their generated
            // fields.
            InitializeComponent();
        }
    }
}
