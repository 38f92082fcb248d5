using Lantedor.QualaZo.Common.Services;

namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// Listener interface for classes handling the unit state provider raised events.
    /// </summary>
    public interface IUnitStateListener : IListener
    {
        /// <summary>
        /// Process that handles a unique unit state change event.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="e">The <see cref="UnitStateChangedEventArgs"/> instance containing the event data.</param>
        void HandleUnitStateChanged(IUnitStateProvider source, UnitStateChangedEventArgs e);
    }
}
