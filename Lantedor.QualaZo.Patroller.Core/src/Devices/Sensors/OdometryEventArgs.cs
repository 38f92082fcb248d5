/*
 * Carries the Odometry reading delivered through OdometryUpdated after an inertial-position reply
 * is processed.
 */
using System;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Sensors
{
    public class OdometryEventArgs : EventArgs
    {
        public Odometry Odometry { get; private set; }

        public OdometryEventArgs(Odometry odometry)
        {
            Odometry = odometry;
        }
    }
}
