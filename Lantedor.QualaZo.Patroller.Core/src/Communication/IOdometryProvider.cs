/*
 * Source side of odometry: it registers IOdometryListener objects through IProvider and raises
 * OdometryChanged each time the distance advances by a set step.
 */
using Lantedor.QualaZo.Common.Communication;

namespace Lantedor.QualaZo.Patroller.Core.Communication
{
    public interface IOdometryProvider : IProvider<IOdometryListener>
    {
        /// <summary>
        /// Event triggered when the odometer value changes, by a certain amount of kilometers(Defined in config) or by 200 meters
        /// </summary>
        event ProviderEventArgsDelegate<IOdometryProvider, OdometryEventArgs> OdometryChanged;
    }
}
