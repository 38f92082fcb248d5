#region using directives

using System;
using System.Windows;

#endregion

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Represents the context of an action.
    /// </summary>
    public interface IContextualActionContext
    {
        /// <summary>
        /// Id of the context: map, camera...
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// UI Element that represents the context.
        /// </summary>
        UIElement Target { get; }
    }
}
