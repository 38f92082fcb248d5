// Stand-in for Lantedor.Collections (the maker's collection helpers, namespace
// Lantedor.Collections.Generic): adding a sequence to a collection and finding an element in an array.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Lantedor.Collections.Generic
{
    public static class CollectionExtensions
    {
        /// <summary>Adds each element of <paramref name="items"/> at the end of the collection, in order.</summary>
        public static void AddRange<T>(this Collection<T> collection, IEnumerable<T> items)
        {
            if (collection == null)
            {
                throw new ArgumentNullException(nameof(collection));
            }

            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            foreach (T item in items)
            {
                collection.Add(item);
            }
        }

        /// <summary>Index of the first element equal to <paramref name="value"/>, or -1.</summary>
        public static int IndexOf<T>(this T[] array, T value)
        {
            return Array.IndexOf(array, value);
        }
    }
}
