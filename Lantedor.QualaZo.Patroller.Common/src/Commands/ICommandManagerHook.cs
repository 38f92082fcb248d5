using System;
using Lantedor.Workspace.Commands;

namespace Lantedor.QualaZo.Patroller.Common.Commands
{
    /// <summary>
    /// Registered through ICommandManager.AddHook so it is notified after each command runs.
    /// </summary>
    public interface ICommandManagerHook
    {
        /// <summary>
        /// Executes when a command is executed.
        /// </summary>
        void OnCommandExecuted(Guid id, ICommandThunk thunk, object parameter, object result);
    }
}
