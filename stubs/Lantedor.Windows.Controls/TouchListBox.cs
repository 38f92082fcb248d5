// Stand-in for the maker's Lantedor.Windows.Controls touch list: a list box scrolled by dragging a
// finger. A UI library: here a plain WPF ListBox with panning on.
using System.Windows.Controls;

namespace Lantedor.Windows.Controls
{
    public class TouchListBox : ListBox
    {
        public TouchListBox()
        {
            ScrollViewer.SetPanningMode(this, PanningMode.VerticalOnly);
        }
    }
}
