using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;

namespace Lantedor.QualaZo.Common.Collection
{
    /// <summary>
    /// Helpers over lists of objects.
    /// </summary>
    public static class CollectionTools
    {
        /// <summary>
        /// Joins the items' text with commas into as many strings as needed so that none is longer
        /// than maxLength (an item longer than maxLength alone gets a string of its own).
        /// </summary>
        public static List<string> GetListOfCsvStringsFromListOfObjectsWithMaxLengthOfStrings<T>(IEnumerable<T> items, int maxLength)
        {
            List<string> result = new List<string>();
            StringBuilder current = new StringBuilder();
            foreach (T item in items)
            {
                string text = item == null ? string.Empty : item.ToString();
                if (current.Length > 0 && current.Length + 1 + text.Length > maxLength)
                {
                    result.Add(current.ToString());
                    current.Clear();
                }
                if (current.Length > 0)
                {
                    current.Append(',');
                }
                current.Append(text);
            }
            if (current.Length > 0)
            {
                result.Add(current.ToString());
            }
            return result;
        }

        /// <summary>
        /// Takes the items out of the queue one at a time, as the result is enumerated.
        /// </summary>
        public static IEnumerable<T> DequeueAll<T>(this ConcurrentQueue<T> queue)
        {
            while (queue.TryDequeue(out T item))
            {
                yield return item;
            }
        }
    }
}
