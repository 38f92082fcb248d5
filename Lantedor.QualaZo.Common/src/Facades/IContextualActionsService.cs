#region using directives

using System;
using Lantedor.Geometry;
using Lantedor.Workspace;
using Lantedor.Workspace.Services;
using System.Collections.Generic;
using System.Windows.Controls;

#endregion using directives

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Interface for the contextual action service.
    /// </summary>
    public interface IContextualActionsService : IService
    {
        /// <summary>
        /// Lists of registered actions.
        /// </summary>
        IList<IContextualAction> Actions { get; }

        /// <summary>
        /// List of items
        /// </summary>
        IList<IContextualActionGroup> Groups { get; }

        /// <summary>
        /// Gets the contextual actions for a specific object identity.
        /// </summary>
        /// <param name="contextId">context identifier</param>
        /// <returns>list of action base</returns>
        IList<IContextualActionBase> GetActionItems(Guid contextId);

        /// <summary>
        /// Gets the contextual actions for a specific context.
        /// </summary>
        /// <param name="context">Context of the action.</param>
        /// <returns>List of action base.</returns>
        IList<IContextualActionBase> GetActionItems(IContextualActionContext context);

        /// <summary>
        /// Build a menu based on registered actions
        /// </summary>
        /// <param name="context">the context</param>
        /// <returns></returns>
        IList<MenuItem> BuildMenuItems(IContextualActionContext context);

        /// <summary>
        /// Build a menu based on registered actions
        /// </summary>
        /// <param name="context">the context</param>
        /// <returns></returns>
        IList<MenuItem> BuildMenuItems(IContextualActionContext context, int min, int max);

        /// <summary>
        /// Gets actions
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="contextGuid"></param>
        /// <returns></returns>
        IList<T> GetActions<T>(Guid contextGuid) where T : IContextualAction;

        /// <summary>
        /// Register an action to the context
        /// </summary>
        void Register(IContextualAction action);

        /// <summary>
        /// Register an action group to the context
        /// </summary>
        void Register(IContextualActionGroup group);

        /// <summary>
        /// Remove an action to the context
        /// </summary>
        void Unregister(IContextualAction action);

        /// <summary>
        /// Remove an action group to the context
        /// </summary>
        void Unregister(IContextualActionGroup group);
    }
}
