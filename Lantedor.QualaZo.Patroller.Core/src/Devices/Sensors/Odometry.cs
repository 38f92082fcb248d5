using System;
using System.Globalization;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Sensors
{
    /// <summary>
    /// Odometry preprocessing and conversions.
    /// All distances returned are in metres
    /// </summary>
    public class Odometry
    {
        /// <summary>
        /// Tells which request produced the instance; only ArcLength instances are offset by the
        /// sanitizer.
        /// </summary>
        internal enum OdometryDataType
        {
            ArcLength,
            InertialPosition
        }

        /// <summary>
        /// A restart or parameter change route to a new odometry (ArcLength = 0).
        /// Any intermediate ArcLength values received prior to the first InertialPosition are merged.
        /// ArcLength is used only if InertialPosition is not received from unit prior.
        /// </summary>
        public double ArcLength { get; private set; }
        public double Heading { get; private set; }
        public DateTime ReceptionTime { get; private set; }
        public double Speed { get; private set; }
        public double X { get; private set; }
        internal OdometryDataType DataType { get; private set; }

        public double Y { get; private set; }

        public Odometry()
        {
            ReceptionTime = DateTime.Now;
        }

        /// <summary>
        /// Only accepts non-negative values, so reported arc length never decreases through this
        /// path.
        /// </summary>
        public void AdjustOdometry(double delta)
        {
            if (delta < 0)
            {
                throw new ArgumentOutOfRangeException("Cannot decrease an odometry value.");
            }
            ArcLength += delta;
        }

        /// <summary>
        /// Returns null for any message type other than the two odometry replies; tokens[0] is the
        /// message name and the values start at index 1.
        /// </summary>
        public static Odometry Parse(MessageType messageType, string[] tokens)
        {
            var odometry = new Odometry();

            switch (messageType)
            {
                case MessageType.GET_INERTIAL_POSITION:
                    // Inertial position parameters
                    odometry.X = Convert.ToDouble(tokens[1], CultureInfo.InvariantCulture);
                    odometry.Y = Convert.ToDouble(tokens[2], CultureInfo.InvariantCulture);
                    // Converts m/s to km/h, so 10 m/s becomes 36 km/h.
                    odometry.Speed = (Convert.ToDouble(tokens[3], CultureInfo.InvariantCulture) * 3.6); // m/s to km/hr
                    odometry.Heading = Convert.ToDouble(tokens[4], CultureInfo.InvariantCulture);
                    odometry.DataType = OdometryDataType.InertialPosition;
                    break;
                case MessageType.GET_DISTANCE:
                    // Arc length parameter exposed by Telcom OEM.
                    odometry.ArcLength = Convert.ToDouble(tokens[1], CultureInfo.InvariantCulture);
                    odometry.DataType = OdometryDataType.ArcLength;
                    break;
                default:
                    return null;
            }

            return odometry;
        }

        /// <summary>
        /// Copies only the fields the new reading lacks: an inertial predecessor gives X, Y, Speed
        /// and Heading, and an arc length predecessor gives ArcLength.
        /// </summary>
        public void Merge(Odometry previousOdometry)
        {
            if (previousOdometry == null)
            {
                return;
            }

            // An inertial predecessor returns here without giving its ArcLength, so that value is
            // not carried forward through it.
            if (previousOdometry.DataType == OdometryDataType.InertialPosition && DataType != OdometryDataType.InertialPosition)
            {
                // Persist previously computed parameters.
                X = previousOdometry.X;
                Y = previousOdometry.Y;
                Speed = previousOdometry.Speed;
                Heading = previousOdometry.Heading;
                return;
            }

            if (previousOdometry.DataType == OdometryDataType.ArcLength && DataType != OdometryDataType.ArcLength)
            {
                // Persist absolute odometry arclength value.
                ArcLength = previousOdometry.ArcLength;
            }
        }
    }
}
