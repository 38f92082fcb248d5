/*
 * Contract for objects that take odometer updates: an IOdometryProvider calls
 * HandleOdometryChanged, passing itself and the OdometryEventArgs, each time the distance value
 * changes.
 */
using Lantedor.QualaZo.Common.Communication;

namespace Lantedor.QualaZo.Patroller.Core.Communication
{
    public interface IOdometryListener : IListener
    {
        /// <summary>
        /// Called when the interface object dispatches a odometer changed event.
        /// </summary>
        /// <param name="pProvider"></param>
        /// <param name="pEventArgs"></param>
        void HandleOdometryChanged(IOdometryProvider pProvider, OdometryEventArgs pEventArgs);
    }
}
