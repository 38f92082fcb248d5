using System;
using System.Windows.Media;
using Lantedor.Geometry;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Kind of read drawn on the map (same values as ReadType).
    /// </summary>
    [Flags]
    public enum ReadLocationType
    {
        None = 0,
        Standard = 1,
        Permit = 1 << 1,
        Overtime = 1 << 2,
        SharedPermit = 1 << 3
    }

    /// <summary>
    /// Where a read was taken, drawn on the map in its zone colour.
    /// </summary>
    public sealed class ReadLocation
    {
        public ReadLocation(Guid readId, Coordinate location, ReadLocationType type, Color zoneColor)
        {
            ReadId = readId;
            Location = location;
            Type = type;
            ZoneColor = zoneColor;
        }

        public Guid ReadId { get; private set; }

        public Coordinate Location { get; private set; }

        public ReadLocationType Type { get; private set; }

        public Color ZoneColor { get; private set; }
    }
}
