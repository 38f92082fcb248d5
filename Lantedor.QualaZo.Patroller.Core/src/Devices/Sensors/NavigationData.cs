/*
 * A snapshot of one navigation reading. The internal constructor copies a NavBoxData record and an
 * optional DOP. On the way it converts speed to km/h, wraps the heading in degrees and builds the
 * coordinate from latitude and longitude. ReceptionTime records when the snapshot was created on
 * the local clock, separate from GpsTimeUtc, which comes from the fix itself.
 */
using System;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Entities.Navigation;
using Lantedor.Geolocation;
using Lantedor.Geometry;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Sensors
{
    public class NavigationData
    {
        public NavigationData()
        {
            // This uses local time, not UTC, unlike GpsTimeUtc.
            ReceptionTime = DateTime.Now;
            Heading = new Heading();
            // Stays Coordinate.Empty until a reading supplies a position.
            Coordinates = Coordinate.Empty;
        }

        internal NavigationData(NavBoxData navBoxData, NavDoP dop)
            : this()
        {
            GpsTimeUtc = navBoxData.TimeUtc;
            Distance = navBoxData.Distance;
            FixQuality = navBoxData.FixQuality;
            Heading = new Heading(navBoxData.Heading, AngleUnit.Degree);
            // For example, 10 m/s becomes 36 km/h.
            Speed = navBoxData.Speed * 3.6; // conversion m/s to km/h
            Coordinates = new Coordinate(navBoxData.Latitude, navBoxData.Longitude);
            Altitude = navBoxData.Altitude;
            NumberOfSatellitesInView = navBoxData.NumberOfSatellitesInView;
            State = navBoxData.State;
            Direction = navBoxData.Direction;
            MobilityState = navBoxData.MobilityState;
            // A null DOP stays null instead of having Clone called on it.
            DoP = dop ==  null?null : dop.Clone();
        }

        public double Altitude { get; set; }

        public Coordinate Coordinates { get; set; }

        public long Distance { get; set; }

        public FixQuality FixQuality { get; set; }

        public Heading Heading { get; set; }

        public int NumberOfSatellitesInView { get; set; }

        public DateTime ReceptionTime { get; private set; }

        public double SignedSpeed
        {
            // Reverse always gives a negative value whatever the sign stored in Speed, so 12 and
            // -12 both give -12. Any other direction returns Speed unchanged.
            get { return Direction != Direction.Reverse ? Speed : -Math.Abs(Speed); }
        }

        public double Speed { get; set; }

        /// <summary>
        /// Current sensor calibration state.
        /// </summary>
        public NavigationState State { get; set; }

        /// <summary>
        /// Direction of the vehicle.
        /// </summary>
        public Direction Direction { get; set; }

        /// <summary>
        /// Vehicle mobility state. True if moving.
        /// </summary>
        public bool MobilityState { get; set; }

        /// <summary>
        /// The UTC time of the GPS fix.
        /// </summary>
        public DateTime GpsTimeUtc { get; set; }

        /// <summary>
        /// Keeps track of all DOP.
        /// </summary>
        public NavDoP DoP { get; set; }

    }
}
