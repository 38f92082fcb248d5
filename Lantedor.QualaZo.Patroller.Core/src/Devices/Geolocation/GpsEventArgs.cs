using System;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Geolocation
{
    /// <summary>
    /// A new position from the GPS module.
    /// </summary>
    public sealed class GpsEventArgs : EventArgs
    {
        public GpsEventArgs(Gps location)
        {
            Location = location;
        }

        public Gps Location { get; private set; }
    }
}
