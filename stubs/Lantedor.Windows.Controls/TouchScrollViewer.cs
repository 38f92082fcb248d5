// Stand-in for the maker's Lantedor.Windows.Controls touch scroll viewer: a scroll viewer scrolled
// by dragging a finger. A UI library: here a plain WPF ScrollViewer with panning on.
using System.Windows.Controls;

namespace Lantedor.Windows.Controls
{
    public class TouchScrollViewer : ScrollViewer
    {
        public TouchScrollViewer()
        {
            PanningMode = PanningMode.VerticalOnly;
        }
    }
}
