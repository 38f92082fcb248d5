#region using directives

using System;
using System.Windows;
using Lantedor.Geometry;
using Lantedor.Mapping.Interface;

#endregion

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Interface that represents the context of a map contextual action. In addition to the base context, it exposes some
    /// information about the map: location and map type.
    /// </summary>
    public interface IMapContextualActionContext : IContextualActionContext
    {
        /// <summary>
        /// Location of the placemark
        /// </summary>
        Coordinate Location { get; }

        /// <summary>
        /// Map type.
        /// </summary>
        Guid MapType { get; }

        /// <summary>
        /// LatLngRectangle of the view
        /// </summary>
        LatLngRectangle ViewArea { get; }
    }
}
