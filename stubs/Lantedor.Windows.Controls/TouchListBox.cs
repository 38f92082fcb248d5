// Stand-in for the maker's Lantedor.Windows.Controls touch list: a list box scrolled by dragging a
// finger. A UI library: here a plain WPF ListBox with panning on, laid out as its callers (the top
// pane's reads and hits lists) use it: one row that scrolls sideways, no higher than the list is
// given. A caller's own ItemsPanel replaces the row.
using System.Windows;
using System.Windows.Controls;

namespace Lantedor.Windows.Controls
{
    public class TouchListBox : ListBox
    {
        public TouchListBox()
        {
            ScrollViewer.SetPanningMode(this, PanningMode.HorizontalOnly);
            ScrollViewer.SetVerticalScrollBarVisibility(this, ScrollBarVisibility.Disabled);
            var row = new FrameworkElementFactory(typeof(VirtualizingStackPanel));
            row.SetValue(VirtualizingStackPanel.OrientationProperty, Orientation.Horizontal);
            ItemsPanel = new ItemsPanelTemplate(row);
        }
    }
}
