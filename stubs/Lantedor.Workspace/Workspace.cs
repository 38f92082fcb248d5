// Stand-in for the maker's Lantedor.Workspace application framework: the contracts the project's
// interfaces derive from or name (workspace, services, components, pages, options, monitors).
// A host framework: plain contracts that let the code compile.
using System;

namespace Lantedor.Workspace
{
    public partial interface IWorkspace
    {
    }

    public partial interface IWorkspaceExtension
    {
    }

    public partial class InitializedEventArgs : EventArgs
    {
    }

}

namespace Lantedor.Workspace.Services
{
    public partial interface IService
    {
    }

    /// <summary>An asynchronous operation that can be cancelled.</summary>
    public partial interface ICancelAsyncResult : System.IAsyncResult
    {
        void Cancel();
    }
}

namespace Lantedor.Workspace.Components
{
    public partial interface IComponent
    {
    }
}

namespace Lantedor.Workspace.Pages
{
    public partial interface IPage
    {
    }

    public partial interface IPageCollection
    {
    }
}

namespace Lantedor.Workspace.Options
{
    public partial interface IOptionsPage
    {
    }

    public partial interface IOptionsCollection
    {
    }
}

namespace Lantedor.Workspace.Monitors
{
    public partial interface IMonitor
    {
    }
}

namespace Lantedor.Workspace.Monitors.Notifications
{
    public partial interface INotificationTrayCollection
    {
    }
}
