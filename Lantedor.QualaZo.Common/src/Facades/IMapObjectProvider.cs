#region using directives

using Lantedor.QualaZo.Common.Collection;
using Lantedor.Mapping.Interface;
using Lantedor.Workspace.Components;
using System;
using System.Collections.Generic;

#endregion using directives

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Describes the interface of an object that is capable of building <see cref="MapObject" expected from a server.
    /// Because the Save/Load function is implemented in outside of this component, it's better to expose synchronous method.
    /// </summary>
    public interface IMapObjectProvider : IComponent
    {
        /// <summary>
        /// Gets the priority of the extension. The higher the
        /// number the lower the priority the extension has.
        /// </summary>
        /// <remarks>
        /// Lower number means higher priority.
        /// </remarks>
        int Priority { get; }

        /// <summary>
        /// Invoked when an extension need to call RebuildPerspective again.
        /// This is useful for extensions where the criterion to filter out map objects
        /// depends on the map scale (e.g.: ISP approach).
        /// </summary>
        event EventHandler<InvalidatedEventArgs> Invalidated;

        /// <summary>
        /// Event triggered when a previous query to the service has completed.
        /// </summary>
        event EventHandler<QueryCompletedEventArgs> QueryCompleted;

        /// <summary>
        /// Builds all <see cref="MapObject">MapObjects</see> managed by this extension.
        /// Returns null or an empty enumeration when no map objects were created.
        /// </summary>
        /// <param name="fields">The fields associated to this provider</param>
        IList<IMapObject> Build(FieldsCollection fields);
        
        /// <summary>
        /// Invalidate one specific mapobject.
        /// </summary>
        /// <remarks>Previous implementation of the extension won't cause "Invalidate"
        /// to be called if no configuration setting is detected.</remarks>
        void Invalidate(Guid update);

        /// <summary>
        /// Invalidate multiple mapobjects at once.
        /// </summary>
        void Invalidate(IList<Guid> updates);

        /// <summary>
        /// Queries the server for new <see cref="MapObject">MapObjects</see> in the specified
        /// area. Returns the <see cref="MapObject">MapObjects</see> that were created.
        /// </summary>
        /// <param name="viewArea">The viewArea.</param>
        IList<IMapObject> Query(LatLngRectangle viewArea);
    }
}
