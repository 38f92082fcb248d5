/*
 * Adds several items to an observable collection, one change notification each.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace NavigationDiagnostics.ViewModels
{
    public static class ObservableCollectionExtensions
    {
        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                collection.Add(item);
            }
        }
    }
}
