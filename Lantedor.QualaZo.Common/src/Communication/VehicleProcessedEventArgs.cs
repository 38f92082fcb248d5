using System;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// A read went through the hit matching; Hit is the hit it raised, if any.
    /// </summary>
    public sealed class VehicleProcessedEventArgs : EventArgs
    {
        public VehicleProcessedEventArgs(Vehicle vehicle, Hit hit)
        {
            Vehicle = vehicle;
            Hit = hit;
        }

        public Vehicle Vehicle { get; private set; }

        public Hit Hit { get; private set; }
    }
}
