using System.Collections.Generic;
using Lantedor.QualaZo.Common.Enumerations;

namespace Lantedor.QualaZo.Patroller.Core.PayByPlate
{
    /// <summary>
    /// Remembers the pay-by-plate status of each plate key, holding at most MaxPlates entries and
    /// evicting in insertion order.
    /// </summary>
    public class PlateStatusCache
    {
        #region Fields

        private const int MaxPlates = 1000;

        private readonly Queue<string> m_readOrder = new Queue<string>();
        private readonly Dictionary<string, PlateStatus> m_statuses = new Dictionary<string, PlateStatus>();

        #endregion

        #region Indexers

        public PlateStatus this[string plateKey]
        {
            get
            {
                // An unknown plate has not been checked.
                PlateStatus status;
                return m_statuses.TryGetValue(plateKey, out status) ? status : PlateStatus.NotChecked;
            }
            set
            {
                if (m_statuses.ContainsKey(plateKey))
                {
                    m_statuses[plateKey] = value;
                    return;
                }

                // If the cache is full, remove the oldest plate.
                if (m_statuses.Count >= MaxPlates)
                    m_statuses.Remove(m_readOrder.Dequeue());

                m_statuses.Add(plateKey, value);
                m_readOrder.Enqueue(plateKey);
            }
        }

        #endregion
    }
}
