// Stand-in for the maker's Lantedor.Workspace command framework: the command contracts, gesture
// and scope enumerations and the evaluate/execute event data that the Patroller command classes
// implement or pass on. A host framework: plain contracts that let the code compile.
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;

namespace Lantedor.Workspace.Commands
{
    /// <summary>The command manager of a workspace.</summary>
    public interface ICommandManager
    {
    }

    /// <summary>Describes one command.</summary>
    public interface ICommandInfo
    {
        Guid Id { get; }

        string Name { get; }
    }

    /// <summary>A group of commands, ordered by priority.</summary>
    public interface ICommandInfoGroup : IComparable<ICommandInfoGroup>, IComparable
    {
        int Priority { get; }
    }

    /// <summary>An object that commands can target.</summary>
    public interface ICommandThunk
    {
    }

    /// <summary>A command that the workspace evaluates and executes.</summary>
    public interface IWorkspaceCommand : ICommandInfo
    {
    }

    /// <summary>The ways a command can be triggered.</summary>
    [Flags]
    public enum CommandGesturesType
    {
        None = 0,
        Menu = 1,
        Shortcut = 2,
        Event = 4,
        Toolbar = 8
    }

    /// <summary>Where a command is valid.</summary>
    public enum CommandScope
    {
        Global,
        Entity
    }

    /// <summary>Data of a command evaluation: whether it can run, and the name and icon to show.</summary>
    public class EvaluateCommandEventArgs : EventArgs
    {
        public bool CanExecute { get; set; }

        public bool Handled { get; set; }

        public string OverridenName { get; set; }

        public ImageSource OverridenIcon { get; set; }
    }

    /// <summary>Data of a command execution.</summary>
    public class ExecuteCommandEventArgs : EventArgs
    {
        public ExecuteCommandEventArgs()
        {
        }

        public ExecuteCommandEventArgs(object parameter)
        {
            Parameter = parameter;
        }

        public object Parameter { get; set; }

        public bool Handled { get; set; }
    }
}

namespace Lantedor.Workspace.Commands.InputManagers
{
    /// <summary>The key gestures of a command.</summary>
    public interface IKeyInputGestureCollection : IEnumerable<InputGesture>
    {
        int Count { get; }

        InputGesture this[int index] { get; }

        void Add(InputGesture inputGesture);

        void AddRange(IEnumerable<InputGesture> inputGestures);

        void Clear();

        bool Contains(InputGesture inputGesture);

        void Remove(InputGesture inputGesture);
    }
}
