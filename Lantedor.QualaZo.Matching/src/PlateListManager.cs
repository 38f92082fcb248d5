using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.QualaZo.Matching.Entities;

namespace Lantedor.QualaZo.Matching
{
    /// <summary>
    /// Holds the plate lists known to the hit manager and which of them the user has selected
    /// (deselected hotlists stay loaded but raise no live hit).
    /// </summary>
    internal sealed class PlateListManager : IDisposable
    {
        private readonly List<PlateList> m_plateLists = new List<PlateList>();
        private readonly HashSet<Guid> m_deselectedPlateLists = new HashSet<Guid>();
        private readonly object m_syncRoot = new object();

        public IList<PlateList> PlateLists
        {
            get
            {
                lock (m_syncRoot)
                {
                    return m_plateLists.ToList();
                }
            }
        }

        public void Add(PlateList plateList)
        {
            lock (m_syncRoot)
            {
                if (m_plateLists.All(pl => pl.Identity.Id != plateList.Identity.Id))
                {
                    m_plateLists.Add(plateList);
                }
            }
        }

        public PlateList Find(Guid plateListId)
        {
            lock (m_syncRoot)
            {
                return m_plateLists.FirstOrDefault(pl => pl.Identity.Id == plateListId);
            }
        }

        public IEnumerable<PlateList> GetPlateLists(Func<PlateList, bool> predicate)
        {
            lock (m_syncRoot)
            {
                return m_plateLists.Where(predicate).ToList();
            }
        }

        /// <summary>A list is active unless the user deselected it.</summary>
        public bool IsPlateListActive(PlateList plateList)
        {
            lock (m_syncRoot)
            {
                return !m_deselectedPlateLists.Contains(plateList.Identity.Id);
            }
        }

        public void Select(PlateList plateList)
        {
            lock (m_syncRoot)
            {
                m_deselectedPlateLists.Remove(plateList.Identity.Id);
            }
        }

        public void Deselect(PlateList plateList)
        {
            lock (m_syncRoot)
            {
                m_deselectedPlateLists.Add(plateList.Identity.Id);
            }
        }

        public bool Remove(PlateList plateList)
        {
            lock (m_syncRoot)
            {
                m_deselectedPlateLists.Remove(plateList.Identity.Id);
                return m_plateLists.Remove(plateList);
            }
        }

        public void Dispose()
        {
            lock (m_syncRoot)
            {
                foreach (var plateList in m_plateLists)
                {
                    plateList.Dispose();
                }

                m_plateLists.Clear();
            }
        }
    }
}
