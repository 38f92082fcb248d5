/*
 * Source side of the GPS pairing: it registers IGpsListener objects through IProvider and raises
 * GpsChanged when the position changes.
 */
using Lantedor.QualaZo.Common.Communication;

namespace Lantedor.QualaZo.Patroller.Core.Communication
{
    interface IGpsProvider : IProvider<IGpsListener>
    {
        /// <summary>
        /// Fires when the GPS position changes
        /// </summary>
        event ProviderEventArgsDelegate<IGpsProvider, GpsEventArgs> GpsChanged;
    }
}
