// Stand-in for the maker's Lantedor.Workspace contracts, continued: what the Patroller program and
// its controls (030) reach through IWorkspace: the workspace's services found by type, its options
// (named groups of key/value pairs, each group kept by an options extension that a module offers)
// and its Initialized event. A host framework: contracts only; the workspace class that fills them is
// in Lantedor.Workspace.Framework, the options dialog that lists them in Lantedor.Windows.Controls.
using System;
using System.Collections.Generic;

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
    public partial interface IOptionsCollection : IEnumerable<IOptionsExtension>
    {
        /// <summary>The options group of that name, or null when no module offers it.</summary>
        IOptionsExtension this[string name] { get; }
    }

    /// <summary>One named group of options.</summary>
    public partial interface IOptionsExtension
    {
        /// <summary>The group's name, e.g. PatrollerGeneral.</summary>
        string Name { get; }

        /// <summary>The keys of the group, in the order its page shows them.</summary>
        IEnumerable<string> Keys { get; }

        /// <summary>The value of an option, or null when it is not set.</summary>
        object this[string key] { get; set; }

        /// <summary>True for an option that is shown but not saved.</summary>
        bool IsReadOnly(string key);

        /// <summary>Writes the options where they are kept.</summary>
        void Save();

        /// <summary>Calls back each time the option's value changes.</summary>
        void RegisterPropertyChangedCallback(string key, System.Windows.PropertyChangedCallback callback);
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
