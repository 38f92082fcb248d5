using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Entities;
using System;

namespace Lantedor.QualaZo.Common.Data
{

    /// <summary>
    /// Provides a single ManualHotlistEntry object.
    /// </summary>
    public interface IManualHotlistEntryProvider : IProvider<IManualHotlistEntryListener>
    {

        /// <summary>
        /// Triggered when a ManualHotlistEntry has changed.
        /// </summary>
        event Action<IManualHotlistEntryProvider, ManualHotlistEntry> ManualHotlistEntryChanged;

        /// <summary>
        /// Gets the ManualHotlistEntry.
        /// </summary>
        ManualHotlistEntry ManualHotlistEntry { get; }

    }
}
