#region using directives

using Lantedor.Mapping.Interface.Layers;
using Lantedor.Workspace.Components;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

#endregion using directives

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Defines the interface of an extension that produce map object views
    /// The returned list is ordered by priority.
    /// </summary>
    public interface IMapLayerBuilder : IComponent
    {
        /// <summary>
        /// Gets the priority of the extension. The higher the
        /// number, the higher the priority the extension has.
        /// </summary>
        int Priority { get; }

        /// <summary>
        /// Invoked when an extension need to call the common extension again.
        /// This is useful for extensions where the criterion to filter out map objects
        /// depends on the map scale (e.g.: ISP approach).
        /// </summary>
        event EventHandler Invalidated;

        /// <summary>
        /// Creates all layers that are supported by this builder.
        /// The list is ordered by Priority.
        /// </summary>
        /// <param name="context">The context in which the layers are built.</param>
        Task<IList<IMapLayer>> CreateLayersAsync(IMapContext context);

        /// <summary>
        /// Indicates whether some layers can be built given the specified <paramref name="context"/>.
        /// </summary>
        /// <param name="context">The context in which the layers will be built.</param>
        bool IsSupported(IMapContext context);
    }
}
