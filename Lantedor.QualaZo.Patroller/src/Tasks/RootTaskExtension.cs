/*
 * The root of the workspace's task buttons, which Workspace.CreateRootTaskExtension hands to the
 * framework: a task of its own name that runs nothing; the modules' task buttons sit under it.
 */
using System;
using Lantedor.Workspace;

namespace Lantedor.QualaZo.Patroller
{
    internal sealed class RootTaskExtension : TaskExtensionBase
    {
        public RootTaskExtension()
        {
            Id = Guid.Empty;
            Name = PatrollerApplicationData.PatrollerApplicationName;
        }

        public override bool CanExecute => false;

        public override bool Execute(string name)
        {
            return false;
        }
    }
}
