/*
 * Contract for a GPS submodule, exposing its last fix and a change notification.
 */
using System;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Geolocation
{
    public interface IGpsModule : ISubmodule
    {
        Gps LastLocation { get; }
        event EventHandler<GpsEventArgs> LocationChanged;
    }
}
