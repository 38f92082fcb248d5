using System;
using QualaZo.Common.Utilities;
using Lantedor.Workspace;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Interface to be implemented by any event defining the identity of the client-application (Patroller or LPM).
    /// </summary>
    public interface IWorkspaceSdkSupport
    {
        /// <summary>
        /// Gets the client-application (Patroller or LPM) that raised the event.
        /// </summary>
        ApplicationType ApplicationType { get; }

        /// <summary>
        /// Occurs after the workspace has been initialized.
        /// </summary>
        event EventHandler<InitializedEventArgs> PostInitialized;

        /// <summary>
        /// Attaches the workspace adapter.
        /// </summary>
        /// <param name="adapter">The adapter to attach.</param>
        void Attach(IWorkspaceAdapter adapter);
    }
}
