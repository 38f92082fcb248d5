using Lantedor.Mapping.Interface.Layers;
using Lantedor.Workspace.Services;
using System;
using System.Collections.Generic;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Describes services that provide access to maps utilities and MapControl.
    /// </summary>
    public interface IMapService : IService
    {
        /// <summary>
        /// Gets the map control which can be used to change map type, provider or to add layers.
        /// Usually this control is displayed as a gray area until the use initiates its first access to maps.
        /// </summary>
        IMapHost MapControl { get; }

        /// <summary>
        /// Gets the list of <see cref="ILayerDescriptor">LayerDescriptors</see>.
        /// </summary>
        IList<ILayerDescriptor> GetLayers();

        /// <summary>
        /// Register a layer to be displayed when a map is displayed.
        /// </summary>
        void RegisterLayer(ILayerDescriptor layerDescriptor);

        /// <summary>
        /// Unregister a layer that is no longer required to be displayed.
        /// </summary>
        void UnregisterLayer(Guid id);

        /// <summary>
        /// Set the given host as the main mapping control
        /// </summary>
        /// <param name="mapHost"></param>
        void SetMainMapControl(IMapHost mapHost);
    }
}
