using System;
using Lantedor.QualaZo.Common.Sensors;

namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// A new GPS measure was received.
    /// </summary>
    public sealed class GpsEventArgs : EventArgs
    {
        public GpsEventArgs(GpsMeasure gps)
        {
            Gps = gps;
        }

        public GpsMeasure Gps { get; private set; }
    }
}
