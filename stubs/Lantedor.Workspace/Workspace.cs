// Stand-in for the maker's Lantedor.Workspace application framework: the contracts the project's
// interfaces derive from or name (workspace, services, components, pages, options, monitors).
// A host framework: plain contracts that let the code compile.
using System;

namespace Lantedor.Workspace
{
    public interface IWorkspace
    {
    }

    public interface IWorkspaceExtension
    {
    }

    public class InitializedEventArgs : EventArgs
    {
    }

    /// <summary>An asynchronous operation that can be cancelled.</summary>
    public interface ICancelAsyncResult : IAsyncResult
    {
        void Cancel();
    }
}

namespace Lantedor.Workspace.Services
{
    public interface IService
    {
    }
}

namespace Lantedor.Workspace.Components
{
    public interface IComponent
    {
    }
}

namespace Lantedor.Workspace.Pages
{
    public interface IPage
    {
    }

    public interface IPageCollection
    {
    }
}

namespace Lantedor.Workspace.Options
{
    public interface IOptionsPage
    {
    }

    public interface IOptionsCollection
    {
    }
}

namespace Lantedor.Workspace.Monitors
{
    public interface IMonitor
    {
    }
}

namespace Lantedor.Workspace.Monitors.Notifications
{
    public interface INotificationTrayCollection
    {
    }
}
