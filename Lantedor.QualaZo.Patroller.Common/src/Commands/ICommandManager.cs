using System;
using Lantedor.Workspace.Commands;

namespace Lantedor.QualaZo.Patroller.Common.Commands
{
    /// <summary>
    /// An interface defining a command manager.
    /// </summary>
    public interface ICommandManager : Workspace.Commands.ICommandManager
    {
        /// <summary>
        /// Gets the command context.
        /// </summary>
        ICommandContext Context { get; }

        /// <summary>
        /// Add a hook to execute event of the command manager.
        /// </summary>
        void AddHook(ICommandManagerHook hook);

        /// <summary>
        /// Remove a hook to the execute event of the command manager.
        /// </summary>
        void RemoveHook(ICommandManagerHook hook);

        /// <summary>
        /// Dispatches the command using the command manager.
        /// </summary>
        void DispatchCommand(Guid commandId, object param);
    }
}
