using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Common.Data
{

    /// <summary>
    /// Repersents a listener for ManualHotlistEntry changed mesages.
    /// </summary>
    public interface IManualHotlistEntryListener : IListener
    {
        /// <summary>
        /// Called when a ManualHotlistEntry has changed.
        /// </summary>
        /// <param name="source">The source provider.</param>
        /// <param name="e">Contains the ManualHotlistEntry.</param>
        void HandleManualHotlistEntryChanged(IManualHotlistEntryProvider source, ManualHotlistEntry e);
    }
}
