using System;
using Lantedor.Mapping.Interface.Layers;
using Lantedor.Geometry;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Interface of a selectable layer for a map
    /// </summary>
    public interface ISelectableLayer : IMapLayer
    {
        /// <summary>
        /// Raised when a visual on this layer is selected by the user.
        /// </summary>
        event EventHandler<VisualSelectedEventArgs> VisualSelected;
    }
}
