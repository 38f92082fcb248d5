/*
 * The notifications of the Patroller (reads downloading, reads downloaded, ...): they slide into
 * the monitor window's notification list, and each leaves it after a few seconds. A notification
 * added with replaceExisting takes the place of those of its own type still shown.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using Lantedor.QualaZo.Patroller.Common;
using Lantedor.Workspace.Interfaces.Monitors.Notifications;

namespace Lantedor.QualaZo.Patroller.Monitors
{
    public sealed class SlidingNotificationService : ISlidingNotificationService
    {
        private readonly DispatcherTimer m_timer;

        public SlidingNotificationService(TimeSpan displayTime)
        {
            m_timer = new DispatcherTimer { Interval = displayTime };
            m_timer.Tick += OnTimerTick;
        }

        /// <summary>
        /// Gets the notifications shown, oldest first.
        /// </summary>
        public ObservableCollection<ISlidingNotification> Notifications { get; } = new ObservableCollection<ISlidingNotification>();

        public void AddNotification(ISlidingNotification notification)
        {
            AddNotification(notification, false);
        }

        public void AddNotification(ISlidingNotification notification, bool replaceExisting)
        {
            if (replaceExisting)
            {
                foreach (var existing in Notifications.Where(shown => shown.GetType() == notification.GetType()).ToList())
                {
                    Notifications.Remove(existing);
                }
            }

            Notifications.Add(notification);
            m_timer.Start();
        }

        public void Dispose()
        {
            m_timer.Stop();
            m_timer.Tick -= OnTimerTick;
            Notifications.Clear();
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            if (Notifications.Count > 0)
            {
                Notifications.RemoveAt(0);
            }

            if (Notifications.Count == 0)
            {
                m_timer.Stop();
            }
        }
    }
}
