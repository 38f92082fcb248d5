using System.Collections.Generic;
using Lantedor.QualaZo.Common.Enumerations;

namespace Lantedor.QualaZo.Common.Managers
{
    /// <summary>
    /// Keeps the last status reported for each monitored disk. A disk never reported is Normal.
    /// </summary>
    public static class DiskMonitorManager
    {
        private static readonly object s_lock = new object();
        private static readonly Dictionary<DiskStatusOption, DiskMonitorStatus> s_statuses = new Dictionary<DiskStatusOption, DiskMonitorStatus>();

        /// <summary>
        /// Records the status of the given disk.
        /// </summary>
        public static void SetDiskStatus(DiskStatusOption diskStatusOption, DiskMonitorStatus diskMonitorStatus)
        {
            lock (s_lock)
            {
                s_statuses[diskStatusOption] = diskMonitorStatus;
            }
        }

        /// <summary>
        /// Returns the last status recorded for the given disk.
        /// </summary>
        public static DiskMonitorStatus GetDiskStatus(DiskStatusOption diskStatusOption)
        {
            lock (s_lock)
            {
                DiskMonitorStatus status;
                return s_statuses.TryGetValue(diskStatusOption, out status) ? status : DiskMonitorStatus.Normal;
            }
        }
    }
}
