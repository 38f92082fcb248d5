using Lantedor.QualaZo.Common.Enumerations;
using System;

namespace Lantedor.QualaZo.Patroller.Core.Communication
{
    /// <summary>
    /// Represents data for OffloadChanged event.
    /// </summary>
    [Serializable]
    public sealed class OffloadChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Offload available for engine.
        /// </summary>
        private readonly bool m_offloadAvailable;

        /// <summary>
        /// Offload exit behavior including whether offload can succeed if some items are missing from the app.
        /// </summary>
        private readonly OffloadExitType m_offloadExit;

        /// <summary>
        /// Offload status for engine.
        /// </summary>
        private readonly OffloadStatusType m_offloadStatus;

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether offload is available in configuration file.
        /// </summary>
        /// <value>A value indicating whether offload is available in configuration file.</value>
        public bool OffloadAvailable { get { return m_offloadAvailable; } }

        /// <summary>
        /// Gets a value indicating the offload exit behavior so that the user can be notified if the offload succeeded with missing data.
        /// </summary>
        /// <value>A value indicating the offload exit behavior so that the user can be notified if the offload succeeded with missing data.</value>
        public OffloadExitType OffloadExit { get { return m_offloadExit; } }

        /// <summary>
        /// Gets the offload status.
        /// </summary>
        /// <value>The offload status.</value>
        public OffloadStatusType OffloadStatus { get { return m_offloadStatus; } }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="OffloadChangedEventArgs"/> class.
        /// </summary>
        /// <param name="offloadStatus">Offload status.</param>
        /// <param name="offloadAvailable">A value indicating whether offload is available in configuration file.</param>
        /// <param name="offloadExit">Offload exit behavior including whether offload can succeed even if some items are missing from the app.</param>
        public OffloadChangedEventArgs(OffloadStatusType offloadStatus, bool offloadAvailable, OffloadExitType offloadExit)
        {
            // All three values are fixed at construction, so handlers receive a snapshot that
            // cannot change after the event is raised.
            m_offloadStatus = offloadStatus;
            m_offloadAvailable = offloadAvailable;
            m_offloadExit = offloadExit;
        }
    }
}
