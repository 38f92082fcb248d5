using System;
using Lantedor.Workspace;
using QualaZo.Common.Utilities;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Interface of the workspace of the Patroller suite.
    /// </summary>
    public interface IPatrollerWorkspace : IWorkspace, IWorkspaceSdkSupport
    {
        /// <summary>
        /// Gets the Unique ID of Patroller's application.
        /// </summary>
        Guid ApplicationGuid { get; }

        /// <summary>
        /// Gets or sets the current mode of the suite.
        /// </summary>
        PatrollerMode Mode { get; set; }

        /// <summary>
        /// Gets whether the Patroller is embedded in the Lantedor Security Desk.
        /// </summary>
        bool IsEmbedded { get; }

        /// <summary>
        /// Gets or sets whether the map is shown completely in the left dock
        /// </summary>
        bool IsMapFullscreen { get; set; }

        /// <summary>
        /// Gets or sets whether Map is available.
        /// </summary>
        bool IsMapAvailable { get; set; }

        /// <summary>
        /// Gets the Patroller facade.
        /// </summary>
        IPatroller Patroller { get;}

        /// <summary>
        /// Logs the current user into the Lantedor security center.
        /// </summary>
        void Login();

        /// <summary>
        /// Occurs when the Mode changes.
        /// </summary>
        event EventHandler ModeChanged;
    }
}
