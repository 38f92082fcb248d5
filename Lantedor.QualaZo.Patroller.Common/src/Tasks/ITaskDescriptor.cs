using System.Collections.Generic;
using Lantedor.Workspace.Tasks;

namespace Lantedor.QualaZo.Patroller.Common.Tasks
{
    /// <summary>
    /// A descriptor containing all the information about a task.
    /// </summary>
    public interface ITaskDescriptor : ITaskDescriptorBase
    {
        /// <summary>
        /// True if the task has full remote support and can be viewed via media gateway.
        /// </summary>
        bool IsRemotable { get; }

        /// <summary>
        /// Get/Set whether more than one instance of the task can be displayed simultaneously.
        /// </summary>
        bool IsUnique { get; }

        /// <summary>
        /// Gets whether the task requires a proxy task to communicate with a server. 
        /// </summary>
        bool RequireProxy { get; }

        /// <summary>
        /// Gets a list of supported entity type names.
        /// </summary>
        IList<string> SupportedEntityNames { get; }

        /// <summary>
        /// The roles supported by the current logged on user
        /// </summary>
        IList<string> SupportedRoleNames { get; }

        /// <summary>
        /// Get/Set the technology type associated with this task (None, GatewayBase, Meg4net)
        /// </summary>
        TechnologyType Technology { get; }

        /// <summary>
        /// gets a nested hierarchy.
        /// </summary>
        string Hierarchy { get; }
    }
}
