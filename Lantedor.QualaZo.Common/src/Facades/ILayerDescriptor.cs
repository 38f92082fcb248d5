#region using directives

using Lantedor.Mapping.Interface.Layers;
using System;

#endregion using directives

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// While loading types from a different AppDomain, some types will not satisfy the plugin requirements, but contain similar
    /// public methods (IMapLayer).
    /// This interface is here to ensure this IMapLayer is from a different AppDomain but still compatible with the plugin requirements.
    /// </summary>
    public interface ILayerDescriptor
    {
        /// <summary>
        /// Gets the ID of the layer.
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Gets the name of the layer.
        /// </summary>
        /// <remarks>
        /// In order to always be compatible with the main AppDomain, the Unique name is returned as a string.
        /// </remarks>
        string Name { get; }
        
        /// <summary>
        /// Gets the priority of the layer.
        /// </summary>
        int Priority { get; }

        /// <summary>
        /// Creates a new <see cref="IMapLayer"/> object.
        /// </summary>
        IMapLayer CreateLayer();
    }
}
