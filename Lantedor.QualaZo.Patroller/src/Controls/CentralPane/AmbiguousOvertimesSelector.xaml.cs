/*
 * A WPF user control whose visible content comes from its paired XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Lantedor.QualaZo.Patroller.Controls.CentralPane
{
    /// <summary>
    /// Interaction logic for AmbiguousOvertimesSelector.xaml
    /// </summary>
    public partial class AmbiguousOvertimesSelector : UserControl
    {
        public AmbiguousOvertimesSelector()
        {
            // This builds the element tree from the markup, and any named elements stay null until
            // it returns.
            InitializeComponent();
        }
    }
}
