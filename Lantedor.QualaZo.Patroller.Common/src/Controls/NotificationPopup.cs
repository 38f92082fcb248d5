/*
 * A notification of the Patroller (reads downloading, reads downloaded, ...) as the sliding
 * notification service shows it: its message and how severe it is.
 */
using Lantedor.LicensePlateManagement.Common.Enumerations;
using Lantedor.Workspace.Interfaces.Monitors.Notifications;

namespace Lantedor.QualaZo.Patroller.Common.Controls
{
    public class NotificationPopup : ISlidingNotification
    {
        public NotificationPopup(string message, Severity severity)
        {
            Message = message;
            Severity = severity;
        }

        public string Message { get; }

        public Severity Severity { get; }

        /// <summary>
        /// The message, as a list of notifications shows it.
        /// </summary>
        public override string ToString()
        {
            return Message;
        }
    }
}
