using System.Collections.Generic;
using System.Linq;

namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// Joins the providers of one kind of event to its listeners, whatever order they arrive in:
    /// a listener added is registered with every provider held, and a provider added receives
    /// every listener held. Removing undoes the same registrations.
    /// </summary>
    public class EventHub<TProvider, TListener>
        where TProvider : class, IProvider<TListener>
        where TListener : class, IListener
    {
        private readonly object m_lock = new object();
        private readonly List<TProvider> m_providers = new List<TProvider>();
        private readonly List<TListener> m_listeners = new List<TListener>();

        /// <summary>
        /// The provider added first and still held, or null.
        /// </summary>
        public TProvider Provider
        {
            get { lock (m_lock) { return m_providers.FirstOrDefault(); } }
            set
            {
                // Setting replaces the first provider: the old one is removed and the new one
                // receives every listener held.
                lock (m_lock)
                {
                    var current = m_providers.FirstOrDefault();
                    if (ReferenceEquals(current, value))
                    {
                        return;
                    }
                    Remove(current);
                    if (value == null || m_providers.Contains(value))
                    {
                        return;
                    }
                    m_providers.Insert(0, value);
                    foreach (var listener in m_listeners)
                    {
                        value.Add(listener);
                    }
                }
            }
        }

        public IList<TProvider> Providers
        {
            get { lock (m_lock) { return m_providers.ToList(); } }
        }

        public IList<TListener> Listeners
        {
            get { lock (m_lock) { return m_listeners.ToList(); } }
        }

        public void Add(TProvider provider)
        {
            lock (m_lock)
            {
                if (provider == null || m_providers.Contains(provider))
                {
                    return;
                }
                m_providers.Add(provider);
                foreach (var listener in m_listeners)
                {
                    provider.Add(listener);
                }
            }
        }

        public void Remove(TProvider provider)
        {
            lock (m_lock)
            {
                if (provider == null || !m_providers.Remove(provider))
                {
                    return;
                }
                foreach (var listener in m_listeners)
                {
                    provider.Remove(listener);
                }
            }
        }

        public void Add(TListener listener)
        {
            lock (m_lock)
            {
                if (listener == null || m_listeners.Contains(listener))
                {
                    return;
                }
                m_listeners.Add(listener);
                foreach (var provider in m_providers)
                {
                    provider.Add(listener);
                }
            }
        }

        public void Remove(TListener listener)
        {
            lock (m_lock)
            {
                if (listener == null || !m_listeners.Remove(listener))
                {
                    return;
                }
                foreach (var provider in m_providers)
                {
                    provider.Remove(listener);
                }
            }
        }
    }
}
