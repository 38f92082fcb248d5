using System.Security.Principal;
using System.ServiceProcess;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Common.Helpers.Utilities
{
    #region Service Status
    /// <summary>
    /// Status of a Windows service
    /// </summary>
    public enum ServiceStatus
    {
        /// <summary>
        /// The service is in idle state, usualy when the service has
        /// just been initialized.
        /// </summary>
        Idle = 0,
        /// <summary>
        /// The service is running.
        /// </summary>
        Running = 1,
        /// <summary>
        /// The service is stopped.
        /// </summary>
        Stopped = 2,
        /// <summary>
        /// The service is not installed.
        /// </summary>
        NotInstalled,
        /// <summary>
        /// The service status cannot determined.
        /// </summary>
        Unknown,
        /// <summary>
        /// These members have no explicit values, so they number on from Unknown; reordering them
        /// changes their stored integers.
        /// </summary>
        ContinuePending,
        Paused,
        PausePending,
        StartPending,
        StopPending
    }
    #endregion
}
