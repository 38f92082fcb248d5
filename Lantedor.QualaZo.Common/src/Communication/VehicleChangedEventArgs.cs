using System;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// A read (vehicle) was added or changed.
    /// </summary>
    public sealed class VehicleChangedEventArgs : EventArgs
    {
        public VehicleChangedEventArgs(Vehicle vehicle)
        {
            Vehicle = vehicle;
        }

        public Vehicle Vehicle { get; private set; }
    }
}
