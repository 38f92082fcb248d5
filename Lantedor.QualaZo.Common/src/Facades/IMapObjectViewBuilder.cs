#region using directives

using Lantedor.Mapping.Interface;
using Lantedor.Workspace.Components;
using System.Collections.Generic;

#endregion using directives

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Factory that describes the interface of an component that is capable of building a map object view.
    /// </summary>
    public interface IMapObjectViewBuilder : IComponent
    {
        /// <summary>
        /// Gets the priority of the extension. The higher the
        /// priority number, the lower the priority the extension has.
        /// </summary>
        int Priority { get; }

        /// <summary>
        /// Create <see cref="IMapObjectView"/> objects from <see cref="MapObject"/>
        /// Returns null or an empty enumeration when no map objects were created.
        /// </summary>
        /// <param name="mapObjects">The collection of map objects</param>
        IList<IMapObjectView> CreateViews(IEnumerable<IMapObject> mapObjects, IMapContext context);
    }
}
