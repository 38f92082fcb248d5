#region using directives

using System;
using Lantedor.Geometry;
using Lantedor.Workspace;
using System.Windows.Controls;
using System.Windows.Media;

#endregion using directives

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Interface that defines the base functionality of a contextual action.
    /// </summary>
    public interface IContextualActionBase
    {
        /// <summary>
        /// Icon to display in a contextual menu
        /// </summary>
        ImageSource Icon { get;  }

        /// <summary>
        /// Action's shape. If specified with an image, the action will behave like an image button.
        /// </summary>
        Shape Shape { get; }

        /// <summary>
        /// Unique if of the action, must be done at runtime due to SDK serialization issue.
        /// </summary>
        Guid Id { get; } 

        /// <summary>
        /// Name or title of an action to display in a contextual menu
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Priority of the action. THe highest priorities are the highest in the contextual menu.
        /// </summary>
        int Priority { get; }

        /// <summary>
        /// Actions parameters that must be supplied by the host
        /// </summary>
        void Initialize(IWorkspace workspace);

        /// <summary>
        /// Build the menu item that will be displayed in the contextual menu.
        /// </summary>
        /// <param name="context">The context in which the action is called.</param>
        /// <returns>A new menu item representing the action.</returns>
        MenuItem BuildMenuItem(IContextualActionContext context);

        /// <summary>
        /// Returns true if the action can be executed for this context.
        /// </summary>
        /// <param name="context">Context of the action</param>
        /// <returns>True is the action can be executed.</returns>
        bool CanExecute(IContextualActionContext context);
    }
}
