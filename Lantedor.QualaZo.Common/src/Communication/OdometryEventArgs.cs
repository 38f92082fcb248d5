using System;
using Lantedor.QualaZo.Common.Sensors;

namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// A new odometry measure was received.
    /// </summary>
    public sealed class OdometryEventArgs : EventArgs
    {
        public OdometryEventArgs(Odometry odometry)
        {
            Odometry = odometry;
        }

        public Odometry Odometry { get; private set; }
    }
}
