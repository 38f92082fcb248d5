using System;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Geolocation
{
    /// <summary>
    /// One position reported by the serial GPS module.
    /// </summary>
    public sealed class Gps
    {
        public Gps(DateTime receptionTime, bool hasFix, double latitude, double longitude, double speed, double heading, int? satelliteCount)
        {
            ReceptionTime = receptionTime;
            HasFix = hasFix;
            Latitude = latitude;
            Longitude = longitude;
            Speed = speed;
            Heading = heading;
            SatelliteCount = satelliteCount;
        }

        /// <summary>
        /// Time the position was received.
        /// </summary>
        public DateTime ReceptionTime { get; private set; }

        /// <summary>
        /// Whether the receiver had a valid fix.
        /// </summary>
        public bool HasFix { get; private set; }

        /// <summary>
        /// Latitude in degrees, north positive.
        /// </summary>
        public double Latitude { get; private set; }

        /// <summary>
        /// Longitude in degrees, east positive.
        /// </summary>
        public double Longitude { get; private set; }

        /// <summary>
        /// Speed in km/h.
        /// </summary>
        public double Speed { get; private set; }

        /// <summary>
        /// Course over ground in degrees.
        /// </summary>
        public double Heading { get; private set; }

        /// <summary>
        /// Satellites in use, when the receiver reported it.
        /// </summary>
        public int? SatelliteCount { get; private set; }
    }
}
