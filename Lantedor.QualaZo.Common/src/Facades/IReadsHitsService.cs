using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.Geometry;
using Lantedor.Workspace.Services;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Interface for the reads and hits services.
    /// </summary>
    public interface IReadsHitsService : IService
    {
        /// <summary>
        /// Gets a thread-safe set of the hits currently stored in cache.
        /// </summary>
        /// <remarks>
        /// You should use a lock on <see cref="CachedHitsView"/> when accessing the collection.
        /// </remarks>
        /// <seealso cref="CacheLoadCompleted"/>
        ReadOnlyObservableCollection<LightHit> CachedHits { get; }

        /// <summary>
        /// The observable collection for cached hits.
        /// WARNING!!!! You must take a lock on <see cref="CachedHitsView"/> to view this object.
        /// Modifications are not possible since access is synchronized by a lock on accessor objects.
        /// </summary>
        ListCollectionView CachedHitsView { get; }

        /// <summary>
        /// The reads currently held in cache. Reads are also looked up by id through
        /// GetReadFromAnyCache and GetReadFromCache.
        /// </summary>
        ReadOnlyObservableCollection<Read> CachedReads { get; }

        /// <summary>
        /// A read-only collection of hit guids matching the last queries.
        /// </summary>
        ReadOnlyObservableCollection<Guid> Hits { get; }

        /// <summary>
        /// A read-only collection of reads guids matching the last queries.
        /// </summary>
        ReadOnlyObservableCollection<Guid> Reads { get; }

        /// <summary>
        /// Gets or sets a boolean value indicating if pending hits are shown
        /// </summary>
        bool ShowPendingHits { get; set; }
 
        /// <summary>
        /// Gets a read-only collection of active hit guids
        /// </summary>
        ReadOnlyObservableCollection<Guid> ActiveHitsIds { get; }

        /// <summary>
        /// True if the cache has just been loaded.
        /// </summary>
        bool IsCacheLoaded { get; }

        /// <summary>
        /// True if the cache is currently loading.
        /// </summary>
        bool IsFillingCache { get; }

        /// <summary>
        /// If true, queries are executed in reversed order.
        /// By default, queries are executed in the same order as received by the service.
        /// For example, if the service receives a new device, it will query for the new device and then the request to query. 
        /// If this property is true, it means that the query will be executed before the new device.
        /// </summary>
        bool ReverseQueries { get; set; }

        /// <summary>
        /// Gets the pending vehicle counts
        /// </summary>
        VehicleCounts VehicleCounts { get; }

        #region Events

        /// <summary>
        /// Triggered when the hits have all been loaded.
        /// </summary>
        /// <remarks>
        /// The hits are loaded after <see cref="IPatroller.Initialized"/> is fired.
        /// </remarks>
        event EventHandler CacheLoadCompleted;

        /// <summary>
        /// Occurs when a new hit is received
        /// </summary>
        event EventHandler<HitEventArgs> HitMatched;

        /// <summary>
        /// Occurs when a hit is updated.
        /// </summary>
        event EventHandler<HitEventArgs> HitModified;

        /// <summary>
        /// Triggered when a new reads have been received.
        /// </summary>
        event EventHandler<ReadsEventArgs> ReadsReceived;

        /// <summary>
        /// Triggered when a read has been modified.
        /// </summary>
        event EventHandler<ReadsEventArgs> ReadsModified;

        /// <summary>
        /// Triggered when a read is deleted.
        /// </summary>
        event EventHandler<DeleteEventArgs> DeleteReadCompleted;

        /// <summary>
        /// Triggered when a hit is deleted.
        /// </summary>
        event EventHandler<DeleteEventArgs> HitDeleted;
        #endregion

        #region ASYNC

        /// <summary>
        /// Begin to get the hit from the hit service
        /// </summary>
        ICancelAsyncResult BeginGetHit(Guid id , AsyncCallback callback, object state);

        /// <summary>
        /// Begins to get the read from the read service
        /// </summary>
        ICancelAsyncResult BeginGetRead(Guid id, AsyncCallback callback, object state);
        /// <summary>
        /// Same as the plain BeginGetRead, but uses the cache that matches the given image size
        /// mode. Finish the call with EndGetRead.
        /// </summary>
        ICancelAsyncResult BeginGetRead(Guid id, ImageSizeMode sizeMode, AsyncCallback callback, object state);


        /// <summary>
        /// End the get hit synchronous method
        /// </summary>
        LightHit EndGetHit(IAsyncResult ar);

        /// <summary>
        /// End the get read synchronous method
        /// </summary>
        Read EndGetRead(IAsyncResult ar);
        #endregion

        #region CACHE ACCESSORS
        /// <summary>
        /// Gets the hit in the cache.
        /// </summary>
        /// <param name="id">The guid of the hit.</param>
        /// <returns>The hit object if found in the cache. Otherwise, null.</returns>
        LightHit GetHit(Guid id);

        /// <summary>
        /// Gets a read from any of the existing caches.
        /// </summary>
        /// <param name="id">The guid of the read.</param>
        /// <returns>The read object if found in a cache. Otherwise, null.</returns>
        Read GetReadFromAnyCache(Guid id);

        /// <summary>
        /// Gets a read from a specific cache.
        /// </summary>
        /// <param name="id">The guid of the read.</param>
        /// <param name="sizeMode">The cache to choose from.</param>
        /// <returns>The read object if found in a cache. Otherwise, null.</returns>
        Read GetReadFromCache(Guid id, ImageSizeMode sizeMode);

        /// <summary>
        /// Gets the location of the read.
        /// </summary>
        ReadLocation GetReadLocation(Guid id);
        #endregion

        #region First, last seen

        /// <summary>
        /// Gets the first and last seen of the read that was selected
        /// </summary>
        ICancelAsyncResult BeginGetFirstLastSeen(Read read, AsyncCallback callback, object state);

        /// <summary>
        /// Gets the result of GetFirstLastSeen
        /// </summary>
        /// <param name="ar"></param>
        /// <returns></returns>
        System.Collections.Generic.IList<Read> EndGetFirstLastSeen(IAsyncResult ar);
        #endregion
    }
}
