using System;
using Lantedor.Workspace.Interfaces.Monitors.Notifications;
using Lantedor.Workspace;
using Lantedor.Workspace.Services;

namespace Lantedor.QualaZo.Patroller.Common
{
    /// <summary>
    /// Service in charge of displaying notifications in the application.
    /// </summary>
    public interface ISlidingNotificationService : IService, IDisposable
    {
        /// <summary>
        /// Add a sliding notification in the notification service queue.
        /// </summary>
        void AddNotification(ISlidingNotification notification);

        /// <summary>
        /// Add a sliding notification in the notification service queue.
        /// </summary>
        /// <param name="replaceExisting">Replace existing notification of the same type</param>
        void AddNotification(ISlidingNotification notification, bool replaceExisting);
    }
}
