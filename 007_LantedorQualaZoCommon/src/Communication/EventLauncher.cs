using System;

namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// Raises an event for its subscribers; an event with no subscriber raises nothing.
    /// </summary>
    public static class EventLauncher
    {
        public static void Fire(EventHandler handler, object sender, EventArgs args)
        {
            handler?.Invoke(sender, args);
        }

        public static void Fire<T>(EventHandler<T> handler, object sender, T args) where T : EventArgs
        {
            handler?.Invoke(sender, args);
        }
    }
}
