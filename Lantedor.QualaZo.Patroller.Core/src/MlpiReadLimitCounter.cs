namespace Lantedor.QualaZo.Patroller.Core
{
    using System;
    using System.Collections.Generic;
    using Lantedor.QualaZo.Common.Entities;
    using Lantedor.QualaZo.Common.Facades;
    using Mlpi = Lantedor.QualaZo.Common.Entities.Mlpi;
    using MlpiLocation = Lantedor.QualaZo.Common.Entities.MlpiLocation;

    /// <summary>
    /// Count the number of reads in any given zone/row.
    /// </summary>
    internal sealed class MlpiReadLimitCounter
    {
        #region Members

        /// <summary>
        /// Keyed by (zone UniqueId, row UniqueId).
        /// </summary>
        private readonly Dictionary<KeyValuePair<Guid, Guid>, int> m_readCounts;
        private readonly object m_countLock = new object();
        private readonly object m_limitLock = new object();
        private string m_currentRowName;
        private string m_currentZoneName;
        private KeyValuePair<Guid, Guid> m_currentZoneRowId;
        private int m_limit;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets whether to start counting reads per zone/row.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Read count value at which we'll consider too many reads.
        /// </summary>
        private int Limit
        {
            get
            {
                lock (m_limitLock)
                {
                    return m_limit;
                }
            }

            set
            {
                // Negative values are ignored and the previous limit is kept.
                if (value < 0)
                {
                    return;
                }

                lock (m_limitLock)
                {
                    m_limit = value;
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Called when the counter goes over its limit.
        /// </summary>
        public event EventHandler<MlpiTooManyReadsEventArgs> CounterOverLimit;

        #endregion

        /// <summary>
        /// Ctor
        /// </summary>
        public MlpiReadLimitCounter()
        {
            Limit = 0;
            m_currentZoneRowId = new KeyValuePair<Guid, Guid>(Guid.Empty, Guid.Empty);

            Enabled = false;

            m_readCounts = new Dictionary<KeyValuePair<Guid, Guid>, int>();
            m_currentRowName = string.Empty;
            m_currentZoneName = string.Empty;
        }

        #region Methods

        /// <summary>
        /// Get the read count of a zone/row.
        /// </summary>
        /// <param name="zoneId">Zone Uuid</param>
        /// <param name="rowId">Row Uuid</param>
        /// <returns>Read count.</returns>
        public int GetCount(Guid zoneId, Guid rowId)
        {
            return GetCount(new KeyValuePair<Guid, Guid>(zoneId, rowId));
        }

        /// <summary>
        /// Get the read count of a zone/row.
        /// </summary>
        /// <param name="zoneRowId">Zone/row Uuid pair</param>
        /// <returns>Read count.</returns>
        public int GetCount(KeyValuePair<Guid, Guid> zoneRowId)
        {
            // Reads under m_countLock; an unknown pair counts as 0.
            lock (m_countLock)
            {
                if (!m_readCounts.ContainsKey(zoneRowId))
                {
                    return 0;
                }

                return m_readCounts[zoneRowId];
            }
        }

        /// <summary>
        /// Initialize all read counts.
        /// </summary>
        /// <param name="counts">List of zone/rows and their read counts.</param>
        public void InitReadCounts(Dictionary<KeyValuePair<Guid, Guid>, int> counts)
        {
            lock (m_countLock)
            {
                // Reset counts first in case the user deleted some zone/rows.
                List<KeyValuePair<Guid, Guid>> keys = new List<KeyValuePair<Guid, Guid>>(m_readCounts.Keys);
                foreach (KeyValuePair<Guid, Guid> key in keys)
                {
                    // Existing keys are zeroed rather than removed, so pairs not in counts read as
                    // 0 afterwards.
                    m_readCounts[key] = 0;
                }

                // Update read counts.
                foreach (KeyValuePair<Guid, Guid> zoneRowId in counts.Keys)
                {
                    if (m_readCounts.ContainsKey(zoneRowId))
                    {
                        m_readCounts[zoneRowId] = counts[zoneRowId];
                    }
                    else
                    {
                        m_readCounts.Add(zoneRowId, counts[zoneRowId]);
                    }
                }
            }
        }

        /// <summary>
        /// Update the zone/row used for step up/down.
        /// </summary>
        /// <param name="zone">The zone that is enforced.</param>
        /// <param name="row">The position in the zone.</param>
        public void SetCurrentMlpiLocation(Mlpi zone, MlpiLocation row)
        {
            KeyValuePair<Guid, Guid> zoneRowId = new KeyValuePair<Guid, Guid>(zone.UniqueId, row.UniqueId);

            // If dictionary doesn't have the entry, add it.
            lock (m_countLock)
            {
                if (!m_readCounts.ContainsKey(zoneRowId))
                {
                    // Under m_countLock, like the other writers of the dictionary.
                    m_readCounts.Add(zoneRowId, 0);
                }
            }

            // Update members.
            m_currentZoneRowId = zoneRowId;
            // A SpaceCount of 0 disables the over-limit check, since StepCountUp requires Limit >
            // 0.
            Limit = row.SpaceCount;
            m_currentZoneName = zone.Name;
            m_currentRowName = row.Name;
        }

        /// <summary>
        /// Step down the current zone/row read count.
        /// </summary>
        public void StepCountDown()
        {
            StepCountDown(m_currentZoneRowId);
        }

        /// <summary>
        /// Step down a zone/row read count.
        /// </summary>
        /// <param name="zoneId">Zone Uuid</param>
        /// <param name="rowId">Row Uuid</param>
        public void StepCountDown(Guid zoneId, Guid rowId)
        {
            StepCountDown(new KeyValuePair<Guid, Guid>(zoneId, rowId));
        }

        /// <summary>
        /// Step down a zone/row read count.
        /// </summary>
        /// <param name="zoneRowId">Zone/row Uuid pair</param>
        public void StepCountDown(KeyValuePair<Guid, Guid> zoneRowId)
        {
            // Counts never go below zero and unknown pairs are never created here.
            if (!Enabled || !m_readCounts.ContainsKey(zoneRowId) || m_readCounts[zoneRowId] <= 0)
            {
                // Do not lock count for first if to avoid slowing things down.
                // It's ok if we lose a count or two here and there.
                return;
            }

            lock (m_countLock)
            {
                m_readCounts[zoneRowId]--;
            }
        }

        /// <summary>
        /// Step up the current zone/row read count.
        /// </summary>
        public void StepCountUp()
        {
            if (!Enabled)
            {
                return;
            }

            int currentCount;
            lock (m_countLock)
            {
                if (!m_readCounts.ContainsKey(m_currentZoneRowId))
                {
                    m_readCounts.Add(m_currentZoneRowId, 0);
                }

                // The new value is captured under the lock so the limit check uses this read's own
                // count.
                currentCount = ++m_readCounts[m_currentZoneRowId];
            }

            // Check if we're over the limit.
            if (Limit > 0 && currentCount > Limit)
            {
                if (CounterOverLimit != null)
                {
                    CounterOverLimit(this, new MlpiTooManyReadsEventArgs(m_currentZoneRowId.Key, m_currentZoneName, m_currentZoneRowId.Value, m_currentRowName, Limit, currentCount));
                }
            }
        }

        #endregion
    }
}
