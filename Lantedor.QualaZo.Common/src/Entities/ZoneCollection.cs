using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// The zones defined. The long-term overtime zone named as preferred is kept ahead of every
    /// other zone, so a search for the first long-term overtime zone finds it.
    /// </summary>
    public sealed class ZoneCollection : Collection<Zone>
    {
        private readonly string m_preferredLongTermOvertimeZone;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="preferredLongTermOvertimeZone">Name of the preferred long-term overtime zone, or null.</param>
        public ZoneCollection(string preferredLongTermOvertimeZone)
        {
            m_preferredLongTermOvertimeZone = preferredLongTermOvertimeZone;
        }

        /// <summary>
        /// Adds every zone, in order.
        /// </summary>
        public void Add(IEnumerable<Zone> zones)
        {
            foreach (var zone in zones)
            {
                Add(zone);
            }
        }

        /// <summary>
        /// Get a zone by its name.
        /// </summary>
        /// <returns>The zone or null</returns>
        public Zone Get(string pName)
        {
            return this.FirstOrDefault(zone => zone != null && zone.Name == pName);
        }

        /// <summary>
        /// Get a zone by its unique id.
        /// </summary>
        /// <returns>The zone or null</returns>
        public Zone GetZoneById(Guid id)
        {
            return this.FirstOrDefault(zone => zone != null && zone.UniqueId == id);
        }

        protected override void InsertItem(int index, Zone item)
        {
            if (item != null && item.IsLongTermOvertime && !string.IsNullOrEmpty(m_preferredLongTermOvertimeZone) && item.Name == m_preferredLongTermOvertimeZone)
            {
                index = 0;
            }
            base.InsertItem(index, item);
        }
    }
}
