// Stand-in for the maker's Lantedor.Windows.Data EnumerableExtras: the typed view of an untyped
// collection (the items of a collection-changed event).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Lantedor.Windows.Data
{
    public static class EnumerableExtras
    {
        public static IEnumerable<T> Cast<T>(IEnumerable items)
        {
            return items.Cast<T>();
        }
    }
}
