// Stand-in for the maker's Lantedor.Windows.Controls: search of the visual tree.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Lantedor.Windows.Controls
{
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// The first descendant of type <typeparamref name="T"/>, nearest levels first; null when none.
        /// </summary>
        public static T FindFirstVisualChildOfType<T>(this DependencyObject parent) where T : DependencyObject
        {
            var pending = new Queue<DependencyObject>();
            pending.Enqueue(parent);
            while (pending.Count > 0)
            {
                var current = pending.Dequeue();
                int count = VisualTreeHelper.GetChildrenCount(current);
                for (int i = 0; i < count; i++)
                {
                    var child = VisualTreeHelper.GetChild(current, i);
                    if (child is T found)
                    {
                        return found;
                    }
                    pending.Enqueue(child);
                }
            }
            return null;
        }
    }
}
