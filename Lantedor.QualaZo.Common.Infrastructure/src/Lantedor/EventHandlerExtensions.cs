using System;
using System.Diagnostics;

namespace Lantedor
{
    /// <summary>
    /// Raises an event to each subscriber in turn; a subscriber's exception goes to the error handler
    /// (or to the trace when there is none) and does not stop the other subscribers.
    /// </summary>
    public static class EventHandlerExtensions
    {
        /// <summary>Raises the event on a thread-pool thread; the caller does not wait for the subscribers.</summary>
        public static void FireAsync<T>(this EventHandler<T> handler, object sender, T args)
        {
            if (handler != null)
            {
                System.Threading.Tasks.Task.Run(() => handler(sender, args));
            }
        }

        public static void RaiseWithExceptionHandling<T>(this EventHandler<T> handler, object sender, T args, Action<Exception> errorHandler = null)
        {
            if (handler == null)
            {
                return;
            }

            foreach (EventHandler<T> subscriber in handler.GetInvocationList())
            {
                Invoke(() => subscriber(sender, args), errorHandler);
            }
        }

        public static void RaiseWithExceptionHandling(this EventHandler handler, object sender, EventArgs args = null, Action<Exception> errorHandler = null)
        {
            if (handler == null)
            {
                return;
            }

            foreach (EventHandler subscriber in handler.GetInvocationList())
            {
                Invoke(() => subscriber(sender, args ?? EventArgs.Empty), errorHandler);
            }
        }

        private static void Invoke(Action raise, Action<Exception> errorHandler)
        {
            try
            {
                raise();
            }
            catch (Exception e)
            {
                if (errorHandler != null)
                {
                    errorHandler(e);
                }
                else
                {
                    Trace.TraceError($"An event handler failed: {e}");
                }
            }
        }
    }
}
