using System;

namespace Lantedor.QualaZo.Patroller.Common.Commands
{
    /// <summary>
    /// Fixed identifiers used to look up commands, so changing a value breaks every lookup that
    /// uses the old one.
    /// </summary>
    public static class WorkspaceCommands
    {
        /// <summary>
        /// Identifier of the workspace command that shows the "Settings".
        /// </summary>
        /// <remarks>
        /// This command may not be global for a given application. For Patroller, this command
        /// is only available to the Monitor entity and has an associated toggle button, meaning
        /// that the ExecuteCommand event informs of the desired state of the button.
        /// </remarks>
        public static readonly Guid DisplayOptions = new Guid("{F88AA11E-369D-4363-B0F1-E93EF13FF6AB}");
        /// <summary>
        /// Identifier of the command that suspends plate reads.
        /// </summary>
        public static readonly Guid SuspendReads = new Guid("{3AF5CA61-3150-41DD-BDD0-FF0719D0C2DD}");
    }
}
