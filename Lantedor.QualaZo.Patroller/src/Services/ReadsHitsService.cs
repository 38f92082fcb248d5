/*
 * The reads and hits of the Patroller as its screens show them: the ids of the reads and hits that
 * came in since the start, the hits not yet acted on, and a cache of the reads (by image size) and
 * hits loaded so far. Reads are loaded with their images lazily, on a worker, when a list item or
 * the read viewer asks for one that is not cached yet. The default monitor registers it as a
 * workspace service; everything is read from the workspace's Patroller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.Workspace.Services;

namespace Lantedor.QualaZo.Patroller.Services
{
    public sealed class ReadsHitsService : IReadsHitsService
    {
        private readonly object m_lock = new object();
        private readonly IPatroller m_patroller;
        private readonly Dictionary<Guid, LightHit> m_hitsCache = new Dictionary<Guid, LightHit>();
        private readonly Dictionary<ImageSizeMode, Dictionary<Guid, Read>> m_readsCache = new Dictionary<ImageSizeMode, Dictionary<Guid, Read>>
        {
            { ImageSizeMode.Normal, new Dictionary<Guid, Read>() },
            { ImageSizeMode.Small, new Dictionary<Guid, Read>() },
        };
        private readonly ObservableCollection<LightHit> m_cachedHits = new ObservableCollection<LightHit>();
        private readonly ObservableCollection<Read> m_cachedReads = new ObservableCollection<Read>();
        private readonly ObservableCollection<Guid> m_hits = new ObservableCollection<Guid>();
        private readonly ObservableCollection<Guid> m_reads = new ObservableCollection<Guid>();
        private readonly ObservableCollection<Guid> m_activeHitsIds = new ObservableCollection<Guid>();
        private readonly Dispatcher m_dispatcher = Dispatcher.CurrentDispatcher;
        private ListCollectionView m_cachedHitsView;
        private bool m_showPendingHits;

        public ReadsHitsService(IPatroller patroller)
        {
            m_patroller = patroller;
            CachedHits = new ReadOnlyObservableCollection<LightHit>(m_cachedHits);
            CachedReads = new ReadOnlyObservableCollection<Read>(m_cachedReads);
            Hits = new ReadOnlyObservableCollection<Guid>(m_hits);
            Reads = new ReadOnlyObservableCollection<Guid>(m_reads);
            ActiveHitsIds = new ReadOnlyObservableCollection<Guid>(m_activeHitsIds);

            if (m_patroller != null)
            {
                // The engine raises these on its own thread; the collections the screens bind to
                // change on the UI thread that made the service.
                m_patroller.HitMatched += (sender, e) => m_dispatcher.BeginInvoke(new Action(() => OnPatrollerHitMatched(sender, e)));
                m_patroller.HitModified += (sender, e) => m_dispatcher.BeginInvoke(new Action(() => OnPatrollerHitModified(sender, e)));
                m_patroller.ReadReceived += (sender, e) => m_dispatcher.BeginInvoke(new Action(() => OnPatrollerReadReceived(sender, e)));
                m_patroller.ReadDeleted += (sender, e) => m_dispatcher.BeginInvoke(new Action(() => OnPatrollerReadDeleted(sender, e)));
            }
        }

        public event EventHandler CacheLoadCompleted;

        public event EventHandler<HitEventArgs> HitMatched;

        public event EventHandler<HitEventArgs> HitModified;

        public event EventHandler<ReadsEventArgs> ReadsReceived;

        public event EventHandler<ReadsEventArgs> ReadsModified;

        public event EventHandler<DeleteEventArgs> DeleteReadCompleted;

        public event EventHandler<DeleteEventArgs> HitDeleted;

        public ReadOnlyObservableCollection<LightHit> CachedHits { get; }

        public ListCollectionView CachedHitsView
        {
            get { return m_cachedHitsView ?? (m_cachedHitsView = new ListCollectionView(m_cachedHits)); }
        }

        public ReadOnlyObservableCollection<Read> CachedReads { get; }

        public ReadOnlyObservableCollection<Guid> Hits { get; }

        public ReadOnlyObservableCollection<Guid> Reads { get; }

        /// <summary>
        /// While set, the cached hits view keeps only the active hits, those nobody has acted on yet.
        /// </summary>
        public bool ShowPendingHits
        {
            get { return m_showPendingHits; }
            set
            {
                m_showPendingHits = value;
                CachedHitsView.Filter = value ? (Predicate<object>)(item => ((LightHit)item).IsActive) : null;
            }
        }

        public ReadOnlyObservableCollection<Guid> ActiveHitsIds { get; }

        /// <summary>
        /// The cache is filled as reads and hits are asked for, so it is always ready.
        /// </summary>
        public bool IsCacheLoaded
        {
            get { return true; }
        }

        public bool IsFillingCache
        {
            get { return false; }
        }

        public bool ReverseQueries { get; set; }

        public VehicleCounts VehicleCounts
        {
            get
            {
                lock (m_lock)
                {
                    return new VehicleCounts { ReadCount = m_reads.Count, HitCount = m_hits.Count };
                }
            }
        }

        public ICancelAsyncResult BeginGetHit(Guid id, AsyncCallback callback, object state)
        {
            return CancelAsyncResult.Start(() => GetHit(id), callback, state);
        }

        public ICancelAsyncResult BeginGetRead(Guid id, AsyncCallback callback, object state)
        {
            return BeginGetRead(id, ImageSizeMode.Normal, callback, state);
        }

        /// <summary>
        /// Loads the read with its images at that size on a worker, unless it is cached; the
        /// callback is not called once the result is cancelled.
        /// </summary>
        public ICancelAsyncResult BeginGetRead(Guid id, ImageSizeMode sizeMode, AsyncCallback callback, object state)
        {
            return CancelAsyncResult.Start(() => GetReadFromCache(id, sizeMode) ?? LoadRead(id, sizeMode), callback, state);
        }

        public LightHit EndGetHit(IAsyncResult ar)
        {
            return ((CancelAsyncResult)ar).End() as LightHit;
        }

        public Read EndGetRead(IAsyncResult ar)
        {
            return ((CancelAsyncResult)ar).End() as Read;
        }

        /// <summary>
        /// The cached hit, else the hit loaded from the Patroller (and cached); null when unknown.
        /// </summary>
        public LightHit GetHit(Guid id)
        {
            lock (m_lock)
            {
                if (m_hitsCache.TryGetValue(id, out var cached))
                    return cached;
            }

            var hit = m_patroller?.GetHit(id);
            return hit == null ? null : CacheHit(hit);
        }

        public Read GetReadFromAnyCache(Guid id)
        {
            return GetReadFromCache(id, ImageSizeMode.Normal) ?? GetReadFromCache(id, ImageSizeMode.Small);
        }

        public Read GetReadFromCache(Guid id, ImageSizeMode sizeMode)
        {
            lock (m_lock)
            {
                return m_readsCache[sizeMode].TryGetValue(id, out var read) ? read : null;
            }
        }

        /// <summary>
        /// Where the read was taken, for the map; null when the read is unknown or has no location.
        /// </summary>
        public ReadLocation GetReadLocation(Guid id)
        {
            var read = GetReadFromAnyCache(id) ?? m_patroller?.GetRead(id, false);
            if (read?.Location == null)
                return null;

            return new ReadLocation(read.Id, read.Location.Value, (ReadLocationType)read.ReadType, read.ZoneColorWPF);
        }

        /// <summary>
        /// The first and the last sightings of the read's plate, those that exist.
        /// </summary>
        public ICancelAsyncResult BeginGetFirstLastSeen(Read read, AsyncCallback callback, object state)
        {
            return CancelAsyncResult.Start(() =>
            {
                var seen = new List<Read>();
                var first = m_patroller.GetRead(read.Id, false, false, false, true, null)?.FirstSeen;
                if (first != null)
                    seen.Add(first);
                var last = m_patroller.GetLastSeenRead(read);
                if (last != null)
                    seen.Add(last);
                return seen;
            }, callback, state);
        }

        public IList<Read> EndGetFirstLastSeen(IAsyncResult ar)
        {
            return ((CancelAsyncResult)ar).End() as IList<Read>;
        }

        /// <summary>
        /// Normal reads come at the Patroller's image size, small ones (the list thumbnails) at half of it.
        /// </summary>
        private Read LoadRead(Guid id, ImageSizeMode sizeMode)
        {
            if (m_patroller == null)
                return null;

            var maxSize = m_patroller.MaxImagesSize;
            if (sizeMode == ImageSizeMode.Small)
                maxSize = new Size(maxSize.Width / 2, maxSize.Height / 2);

            var read = m_patroller.GetRead(id, true, true, true, false, maxSize);
            if (read != null)
                CacheRead(read, sizeMode);
            return read;
        }

        private void CacheRead(Read read, ImageSizeMode sizeMode)
        {
            lock (m_lock)
            {
                var cache = m_readsCache[sizeMode];
                if (cache.TryGetValue(read.Id, out var old))
                    m_cachedReads.Remove(old);
                cache[read.Id] = read;
                m_cachedReads.Add(read);
            }
        }

        private LightHit CacheHit(Hit hit)
        {
            var lightHit = hit as LightHit ?? new LightHit(hit);
            lock (m_lock)
            {
                if (m_hitsCache.TryGetValue(hit.Id, out var old))
                    m_cachedHits.Remove(old);
                m_hitsCache[hit.Id] = lightHit;
                m_cachedHits.Add(lightHit);

                if (lightHit.IsActive && !m_activeHitsIds.Contains(hit.Id))
                    m_activeHitsIds.Add(hit.Id);
                else if (!lightHit.IsActive)
                    m_activeHitsIds.Remove(hit.Id);
            }

            return lightHit;
        }

        private void OnPatrollerHitMatched(object sender, HitEventArgs e)
        {
            CacheHit(e.Hit);
            lock (m_lock)
            {
                if (!m_hits.Contains(e.Hit.Id))
                    m_hits.Add(e.Hit.Id);
            }

            HitMatched?.Invoke(this, e);
        }

        private void OnPatrollerHitModified(object sender, HitEventArgs e)
        {
            CacheHit(e.Hit);
            HitModified?.Invoke(this, e);
        }

        private void OnPatrollerReadReceived(object sender, ReadEventArgs e)
        {
            var read = e.Read ?? m_patroller.GetRead(e.ReadId);
            if (read == null)
                return;

            lock (m_lock)
            {
                if (!m_reads.Contains(read.Id))
                    m_reads.Add(read.Id);
            }

            ReadsReceived?.Invoke(this, new ReadsEventArgs(new List<Read> { read }));
        }

        private void OnPatrollerReadDeleted(object sender, ReadDeletedEventArgs e)
        {
            var id = e.Read.Id;
            int index;
            lock (m_lock)
            {
                index = m_reads.IndexOf(id);
                if (index >= 0)
                    m_reads.RemoveAt(index);
                foreach (var cache in m_readsCache.Values)
                {
                    if (cache.TryGetValue(id, out var read))
                    {
                        cache.Remove(id);
                        m_cachedReads.Remove(read);
                    }
                }
            }

            DeleteReadCompleted?.Invoke(this, new DeleteEventArgs(id, index, true));
        }

        /// <summary>
        /// A result computed on a worker; once cancelled, its callback is not called and End gives null.
        /// </summary>
        private sealed class CancelAsyncResult : ICancelAsyncResult
        {
            private readonly Task<object> m_task;
            private readonly CancellationTokenSource m_cancellation = new CancellationTokenSource();

            private CancelAsyncResult(Func<object> work, AsyncCallback callback, object state)
            {
                AsyncState = state;
                m_task = Task.Run(work);
                m_task.ContinueWith(task =>
                {
                    if (!m_cancellation.IsCancellationRequested)
                        callback?.Invoke(this);
                }, TaskScheduler.Default);
            }

            public object AsyncState { get; }

            public WaitHandle AsyncWaitHandle
            {
                get { return ((IAsyncResult)m_task).AsyncWaitHandle; }
            }

            public bool CompletedSynchronously
            {
                get { return false; }
            }

            public bool IsCompleted
            {
                get { return m_task.IsCompleted; }
            }

            public static CancelAsyncResult Start(Func<object> work, AsyncCallback callback, object state)
            {
                return new CancelAsyncResult(work, callback, state);
            }

            public void Cancel()
            {
                m_cancellation.Cancel();
            }

            public object End()
            {
                return m_cancellation.IsCancellationRequested ? null : m_task.Result;
            }
        }
    }
}
