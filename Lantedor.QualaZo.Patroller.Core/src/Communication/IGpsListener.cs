/*
 * Contract for objects that take GPS position updates: the provider calls HandleGpsChanged with
 * itself and the event arguments each time the position changes.
 */
using Lantedor.QualaZo.Common.Communication;

namespace Lantedor.QualaZo.Patroller.Core.Communication
{
    interface IGpsListener : IListener
    {
        /// <summary>
        /// Called when the IGpsProvider provider dispatches a GPS changed event.
        /// </summary>
        /// <param name="source">The provider issuing the event.</param>
        /// <param name="e">The event arguments.</param>
        void HandleGpsChanged(IGpsProvider source, GpsEventArgs e);
    }
}
