using System;

namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// Interface for all classes that may want to update their read type on demand.
    /// </summary>
    /// <remarks>
    /// Since this is the responsibility of the zone update but is not universal we do not create a listener for this.
    /// </remarks>
    public interface IReadTypeUpdate
    {
        /// <summary>
        /// Raised when an update of the read type is requested.
        /// </summary>
        event EventHandler ReadTypeUpdateRequested;
    }
}
