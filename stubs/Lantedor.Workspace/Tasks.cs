// Stand-in for the maker's Lantedor.Workspace task, page and monitor contracts that the Patroller
// task buttons, pages and notifications build on. A host framework: plain contracts and a base task
// that keeps its values and raises property changes.
using System;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Threading;

namespace Lantedor.Workspace.Tasks
{
    /// <summary>A task button of the workspace.</summary>
    public interface ITaskExtension
    {
        Guid Id { get; }

        string Name { get; }

        bool Execute(string name);
    }
}

namespace Lantedor.Workspace
{
    using Lantedor.Workspace.Tasks;

    /// <summary>Base of the task buttons: identity, display values and change notification.</summary>
    public abstract class TaskExtensionBase : DispatcherObject, ITaskExtension, INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public Guid Id { get; protected set; }

        public Guid Category { get; protected set; }

        public int Priority { get; protected set; }

        public virtual string Name { get; set; }

        public virtual ImageSource Icon { get; set; }

        public abstract bool CanExecute { get; }

        public abstract bool Execute(string name);

        public virtual void Initialize(IWorkspace workspace)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        protected void FirePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

namespace Lantedor.Workspace.Pages
{
    /// <summary>Base of the workspace pages.</summary>
    public abstract class PageBase : IPage, IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}

namespace Lantedor.Workspace.Monitors
{
    /// <summary>A named extension of a monitor context.</summary>
    public interface IMonitorContextExtension
    {
    }
}

namespace Lantedor.Workspace.Interfaces.Monitors.Notifications
{
    /// <summary>A notification that slides into view.</summary>
    public interface ISlidingNotification
    {
    }
}
