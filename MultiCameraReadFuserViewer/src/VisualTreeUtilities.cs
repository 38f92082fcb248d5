using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MultiCameraReadFuserViewer
{
    public static class VisualTreeUtilities
    {
        /// <summary>
        /// The first T inside the container of the list box's selected item, or null when nothing
        /// is selected or the container is not generated yet.
        /// </summary>
        public static T GetSelectedItemChild<T>(ListBox listBox) where T : DependencyObject
        {
            if (listBox.SelectedIndex < 0)
                return null;
            DependencyObject container = listBox.ItemContainerGenerator.ContainerFromIndex(listBox.SelectedIndex);
            return container == null ? null : FindChild<T>(container);
        }

        static T FindChild<T>(DependencyObject parent) where T : DependencyObject
        {
            for (int index = 0; index < VisualTreeHelper.GetChildrenCount(parent); ++index)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, index);
                T found = child as T ?? FindChild<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
