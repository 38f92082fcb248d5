using System;
using Lantedor.Geolocation;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// The unit has a new GPS position.
    /// </summary>
    public sealed class UnitGpsPositionEventArgs : EventArgs
    {
        public UnitGpsPositionEventArgs(Position position)
        {
            Position = position;
        }

        public Position Position { get; private set; }
    }
}
