#region using directives

using Lantedor.Mapping.Interface;

#endregion using directives

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Interface that describes a class that instantiate a map object view
    /// given its content.
    /// </summary>
    public interface IMapObjectAdapter
    {
        /// <summary>
        /// Gets the instance wrapped by this object.
        /// </summary>
        object Instance { get; }

        /// <summary>
        /// Build a map object view from the IMapObject stored by this holder.
        /// </summary>
        IMapObjectView CreateView(IMapContext context);
        
        /// <summary>
        /// Method called when one of its map object has been invalidated.
        /// </summary>
        void Invalidate(MapObjectValidFlags flags, bool isLocalUpdate);
    }
}
