#region using directives

using System.Collections.Generic;
using System.Windows.Controls;
using Lantedor.Geometry;
using Lantedor.Workspace;

#endregion using directives

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Interface for the contextual action group.
    /// All contextual action that belong to that group will be nested as a menu item in the contextual menu.
    /// </summary>
    public interface IContextualActionGroup : IContextualActionBase
    {
        /// <summary>
        /// List of actions.
        /// </summary>
        IList<IContextualAction> Actions { get; }
    }
}
