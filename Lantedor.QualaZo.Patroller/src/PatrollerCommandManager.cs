/*
 * The command manager of the Patroller workspace (its IWorkspace.CommandManager): a command sent
 * by id (the options dialog, suspend reads, ...) is evaluated by the workspace and, when it may
 * run, executed by it; the hooks are then told. The context holds the monitor the commands target.
 */
using System;
using System.Collections.Generic;
using Lantedor.QualaZo.Patroller.Common.Commands;
using Lantedor.Workspace.Commands;

namespace Lantedor.QualaZo.Patroller
{
    public sealed class PatrollerCommandManager : Common.Commands.ICommandManager
    {
        private readonly Lantedor.Workspace.Workspace m_workspace;
        private readonly List<ICommandManagerHook> m_hooks = new List<ICommandManagerHook>();

        public PatrollerCommandManager(Lantedor.Workspace.Workspace workspace)
        {
            m_workspace = workspace;
            Context = new CommandContext(workspace);
        }

        public ICommandContext Context { get; }

        public void AddHook(ICommandManagerHook hook)
        {
            m_hooks.Add(hook);
        }

        public void RemoveHook(ICommandManagerHook hook)
        {
            m_hooks.Remove(hook);
        }

        /// <summary>
        /// Whether the command may run, and the name and icon it shows now.
        /// </summary>
        public EvaluateCommandEventArgs Evaluate(Guid commandId)
        {
            var args = new EvaluateCommandEventArgs();
            m_workspace.EvaluateCommand(new Command(commandId), args);
            return args;
        }

        public void DispatchCommand(Guid commandId, object param)
        {
            if (!Evaluate(commandId).CanExecute)
            {
                return;
            }

            var args = new ExecuteCommandEventArgs(param);
            m_workspace.ExecuteCommand(new Command(commandId), args);
            foreach (var hook in m_hooks.ToArray())
            {
                hook.OnCommandExecuted(commandId, null, param, args.Handled);
            }
        }

        /// <summary>
        /// A command as the workspace receives it: its id.
        /// </summary>
        private sealed class Command : IWorkspaceCommand
        {
            public Command(Guid id)
            {
                Id = id;
            }

            public Guid Id { get; }

            public string Name => Id.ToString();
        }

        private sealed class CommandContext : ICommandContext
        {
            private readonly Lantedor.Workspace.Workspace m_workspace;
            private bool m_isLocal = true;
            private int m_monitor;

            public CommandContext(Lantedor.Workspace.Workspace workspace)
            {
                m_workspace = workspace;
            }

            public event EventHandler IsLocalChanged;

            public event EventHandler MonitorChanged;

            public int Entity { get; set; }

            public bool IsLocal
            {
                get { return m_isLocal; }
                set
                {
                    if (m_isLocal != value)
                    {
                        m_isLocal = value;
                        IsLocalChanged?.Invoke(this, EventArgs.Empty);
                    }
                }
            }

            public int Monitor
            {
                get { return m_monitor; }
                set
                {
                    if (m_monitor != value)
                    {
                        m_monitor = value;
                        MonitorChanged?.Invoke(this, EventArgs.Empty);
                    }
                }
            }

            public int Tile { get; set; }

            public int ScratchPad { get; set; }

            /// <summary>
            /// The commands target the active monitor.
            /// </summary>
            public void UpdateContext()
            {
                Monitor = m_workspace.ActiveMonitor?.UniqueId ?? 0;
            }
        }
    }
}
