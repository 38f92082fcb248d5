using System.ComponentModel.Design;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Interface for the workspace adapter
    /// </summary>
    public interface IWorkspaceAdapter
    {
        /// <summary>
        /// Loads custom modules
        /// </summary>
        void LoadCustomModules();

        /// <summary>
        /// Unloads custom modules
        /// </summary>
        void UnloadCustomModules();
    }
}
