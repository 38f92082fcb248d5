using System;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Sensors;

namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// The unit state changed; Gps and Odometry are the measures it was built from, when given.
    /// </summary>
    public sealed class UnitStateChangedEventArgs : EventArgs
    {
        public UnitStateChangedEventArgs(UnitState unitState)
        {
            UnitState = unitState;
        }

        public UnitStateChangedEventArgs(UnitState unitState, bool initialization)
        {
            UnitState = unitState;
            Initialization = initialization;
        }

        public UnitStateChangedEventArgs(UnitState unitState, GpsMeasure gps, Odometry odometry)
        {
            UnitState = unitState;
            Gps = gps;
            Odometry = odometry;
        }

        public UnitState UnitState { get; private set; }

        public bool Initialization { get; private set; }

        public GpsMeasure Gps { get; private set; }

        public Odometry Odometry { get; private set; }
    }
}
