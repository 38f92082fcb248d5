#region using directives

using System;
using System.Collections.Generic;
using System.Windows.Controls;

#endregion using directives

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Interface to implement to create a contextual action.
    /// </summary>
    public interface IContextualAction : IContextualActionBase, ICloneable
    {
        /// <summary>
        /// Group ID of the action. This is an ID of an action or an action subgroup.
        /// The purpose of this ID is to group similar action. For example, a group of actions that create new entities.
        /// </summary>
        Guid Group { get; }

        /// <summary>
        /// Split menu, an extra sub-menu item that can be defined in the context menu.
        /// </summary>
        ContextMenu SplitMenu { get; set; }

        /// <summary>
        /// Identifiers of the contexts supported by the action.
        /// </summary>
        IList<Guid> SupportedContexts { get; }
        
        /// <summary>
        /// Execute the action.
        /// </summary>
        /// <param name="context">The context in which the action is executed.</param>
        /// <returns>True if the execution succeeded. False otherwise.</returns>
        bool Execute(IContextualActionContext context);
    }
}
