// Stand-in for the maker's Lantedor.Extensions helpers: only the extension methods this project
// calls, written from the callers (cancel a token source that may already be disposed, and run an
// action on each item of a collection).
using System;
using System.Collections.Generic;
using System.Threading;

namespace Lantedor.Extensions
{
    public static class CancellationTokenSourceExtensions
    {
        /// <summary>
        /// Requests cancellation; a source that was already disposed is left alone.
        /// </summary>
        public static void SafeCancel(this CancellationTokenSource source)
        {
            try
            {
                source.Cancel();
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }

    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }
    }
}
