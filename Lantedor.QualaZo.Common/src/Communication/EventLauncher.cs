using System;
using Lantedor.QualaZo.Common.Diagnostics;

namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// Raises an event for each of its subscribers; an event with no subscriber raises nothing.
    /// Once a message manager is given, a subscriber that throws is reported through it and the
    /// others still receive the event; before that, the exception reaches the caller.
    /// </summary>
    public static class EventLauncher
    {
        public static IMessageManager MessageManager { get; set; }

        public static void Fire(EventHandler handler, object sender, EventArgs args)
        {
            if (handler == null)
            {
                return;
            }
            foreach (EventHandler subscriber in handler.GetInvocationList())
            {
                Invoke(() => subscriber(sender, args));
            }
        }

        public static void Fire<T>(EventHandler<T> handler, object sender, T args) where T : EventArgs
        {
            if (handler == null)
            {
                return;
            }
            foreach (EventHandler<T> subscriber in handler.GetInvocationList())
            {
                Invoke(() => subscriber(sender, args));
            }
        }

        private static void Invoke(Action call)
        {
            var messageManager = MessageManager;
            if (messageManager == null)
            {
                call();
                return;
            }
            try
            {
                call();
            }
            catch (Exception ex)
            {
                messageManager.PostError(nameof(EventLauncher), "An event subscriber failed.", ex);
            }
        }
    }
}
