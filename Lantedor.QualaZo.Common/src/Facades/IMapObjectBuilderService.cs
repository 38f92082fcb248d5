#region using directives

using Lantedor.QualaZo.Common.Collection;
using Lantedor.Mapping.Interface;
using Lantedor.Workspace.Services;
using System;
using System.Collections.Generic;

#endregion using directives

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Interface for map object builder services.
    /// The purpose of this service is to provide a common interface to build, query and create map objects across all
    /// providers.
    /// </summary>
    public interface IMapObjectBuilderService : IService
    {
        /// <summary>
        /// Occurs when the service is invalidated and is expected to rebuild its map objects.
        /// </summary>
        event EventHandler<InvalidatedEventArgs> Invalidated;

        /// <summary>
        /// Begins the build process with the specified fields, the view area and scale factor.
        /// </summary>
        /// <param name="fields">The fields.</param>
        /// <param name="viewArea">The view area.</param>
        /// <param name="scaleFactor">The scale factor.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="state">The state.</param>
        /// <returns>IAsyncResult.</returns>
        IAsyncResult BeginBuild(FieldsCollection fields, LatLngRectangle viewArea, double scaleFactor, AsyncCallback callback, object state);

        /// <summary>
        /// Ends the build.
        /// </summary>
        /// <param name="ar">The async result.</param>
        /// <returns>An IList&lt;MapObject&gt;</returns>
        /// <remarks>This function won't return null or throw an exception.</remarks>
        IList<IMapObject> EndBuild(IAsyncResult ar);

        /// <summary>
        /// Begins a query operation.
        /// </summary>
        /// <param name="viewArea">The view area.</param>
        /// <param name="specificProviders">The list of providers to query.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="state">The state.</param>
        /// <returns>IAsyncResult.</returns>
        IAsyncResult BeginQuery(LatLngRectangle viewArea, List<Guid> specificProviders, AsyncCallback callback, object state);

        /// <summary>
        /// Ends the query.
        /// </summary>
        /// <param name="ar">The async result.</param>
        /// <returns>An IList&lt;MapObject&gt;. This function will not return null and will not throw any error.</returns>
        IList<IMapObject> EndQuery(IAsyncResult ar);

        /// <summary>
        /// Begins an update operation.
        /// </summary>
        void BeginUpdate();

        /// <summary>
        /// Ends the update.
        /// </summary>
        void EndUpdate();

        /// <summary>
        /// Registers a map object provider.
        /// </summary>
        /// <param name="extension">An MapObjectProvider.</param>
        void Register(IMapObjectProvider extension);

        /// <summary>
        /// Unregisters a map object provider.
        /// </summary>
        /// <param name="extension">An MapObjectProvider.</param>
        void Unregister(IMapObjectProvider extension);
    }
}
