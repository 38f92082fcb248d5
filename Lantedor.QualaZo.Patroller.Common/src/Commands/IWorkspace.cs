/*
 * Extends the base workspace to expose this layer's command manager, and holds one option
 * extension name constant.
 */
using System;
using Lantedor.Workspace.Commands;

namespace Lantedor.QualaZo.Patroller.Common.Commands
{
    public interface IWorkspace : Workspace.IWorkspace
    {
        ICommandManager CommandManager { get; }
    }

    public static class OptionExtensionNames
    {
        public const string DateTime = "DateTime";
    }
}
