// Stand-in for the maker's Lantedor.Workspace contracts, continued: what the Patroller program and
// its controls (030) reach through IWorkspace: the workspace's services found by type, its options
// (named groups of key/value pairs) and its Initialized event. A host framework: contracts only;
// the workspace class that fills them is in Lantedor.Workspace.Framework.
using System;

namespace Lantedor.Workspace.Services
{
    /// <summary>The services registered in a workspace, found by type.</summary>
    public partial interface IServiceCollection
    {
        /// <summary>The first service of type T, or null.</summary>
        T Get<T>() where T : class;
    }
}

namespace Lantedor.Workspace.Options
{
    public partial interface IOptionsCollection
    {
        /// <summary>The options group of that name.</summary>
        IOptionsExtension this[string name] { get; }
    }

    /// <summary>One named group of options.</summary>
    public partial interface IOptionsExtension
    {
        /// <summary>The value of an option, or null when it is not set.</summary>
        object this[string key] { get; set; }
    }
}

namespace Lantedor.Workspace
{
    public partial interface IWorkspace
    {
        Services.IServiceCollection Services { get; }

        Options.IOptionsCollection Options { get; }

        event EventHandler<InitializedEventArgs> Initialized;
    }
}
