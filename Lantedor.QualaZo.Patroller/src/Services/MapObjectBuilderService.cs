/*
 * The map objects of the map view (zones, permits, ... that map-object providers offer): the
 * providers registered with it are asked, on a worker, for the objects of a view area (Query) or of
 * a set of fields (Build), and their invalidations are passed on while no update is in progress.
 * The default monitor registers it as a workspace service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mapping.Interface;
using Lantedor.QualaZo.Common.Collection;
using Lantedor.QualaZo.Common.Facades;
using IMapObject = Lantedor.QualaZo.Common.Facades.IMapObject;

namespace Lantedor.QualaZo.Patroller.Services
{
    public sealed class MapObjectBuilderService : IMapObjectBuilderService
    {
        private readonly object m_lock = new object();
        private readonly List<IMapObjectProvider> m_providers = new List<IMapObjectProvider>();
        private int m_updateCount;

        public event EventHandler<InvalidatedEventArgs> Invalidated;

        public IAsyncResult BeginBuild(FieldsCollection fields, LatLngRectangle viewArea, double scaleFactor, AsyncCallback callback, object state)
        {
            return Run(providers => providers.SelectMany(provider => provider.Build(fields) ?? new List<IMapObject>()), null, callback, state);
        }

        public IList<IMapObject> EndBuild(IAsyncResult ar)
        {
            return ((Task<IList<IMapObject>>)ar).Result;
        }

        /// <summary>
        /// The objects of the view area, from every provider or, with a list, from the providers of
        /// those type ids.
        /// </summary>
        public IAsyncResult BeginQuery(LatLngRectangle viewArea, List<Guid> specificProviders, AsyncCallback callback, object state)
        {
            return Run(providers => providers.SelectMany(provider => provider.Query(viewArea) ?? new List<IMapObject>()), specificProviders, callback, state);
        }

        public IList<IMapObject> EndQuery(IAsyncResult ar)
        {
            return ((Task<IList<IMapObject>>)ar).Result;
        }

        /// <summary>
        /// The providers' invalidations are not passed on until the matching EndUpdate.
        /// </summary>
        public void BeginUpdate()
        {
            lock (m_lock)
            {
                m_updateCount++;
            }
        }

        public void EndUpdate()
        {
            lock (m_lock)
            {
                if (m_updateCount > 0)
                    m_updateCount--;
            }
        }

        /// <summary>
        /// Providers are asked in the order of their priority (a lower number first).
        /// </summary>
        public void Register(IMapObjectProvider extension)
        {
            lock (m_lock)
            {
                m_providers.Add(extension);
                m_providers.Sort((left, right) => left.Priority.CompareTo(right.Priority));
            }

            extension.Invalidated += OnProviderInvalidated;
        }

        public void Unregister(IMapObjectProvider extension)
        {
            lock (m_lock)
            {
                m_providers.Remove(extension);
            }

            extension.Invalidated -= OnProviderInvalidated;
        }

        private IAsyncResult Run(Func<IEnumerable<IMapObjectProvider>, IEnumerable<IMapObject>> build, List<Guid> specificProviders, AsyncCallback callback, object state)
        {
            List<IMapObjectProvider> providers;
            lock (m_lock)
            {
                providers = m_providers.Where(provider => specificProviders == null || specificProviders.Contains(provider.GetType().GUID)).ToList();
            }

            var task = new TaskCompletionSource<IList<IMapObject>>(state);
            Task.Run(() =>
            {
                try
                {
                    task.SetResult(build(providers).ToList());
                }
                catch (Exception exception)
                {
                    task.SetException(exception);
                }

                callback?.Invoke(task.Task);
            });
            return task.Task;
        }

        private void OnProviderInvalidated(object sender, InvalidatedEventArgs e)
        {
            lock (m_lock)
            {
                if (m_updateCount > 0)
                    return;
            }

            Invalidated?.Invoke(this, e);
        }
    }
}
