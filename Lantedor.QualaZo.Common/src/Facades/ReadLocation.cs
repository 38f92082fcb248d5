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
    public sealed class ReadLocation : IMapObject
    {
        public ReadLocation(Guid readId, Coordinate location, ReadLocationType type, Color zoneColor)
        {
            ReadId = readId;
            Location = location;
            Type = type;
            ZoneColor = zoneColor;
        }

        public Guid ReadId { get; private set; }

        public Coordinate? Location { get; private set; }

        public ReadLocationType Type { get; private set; }

        public Color ZoneColor { get; private set; }

        #region IMapObject

        public Guid Guid
        {
            get { return ReadId; }
        }

        Guid IMapObject.Type
        {
            // The fixed type ID of read locations as map objects.
            get { return new Guid("{DB95BD9F-2103-4C68-B28D-3A0A05C4139F}"); }
        }

        public double Latitude
        {
            get { return Location?.Latitude ?? 0; }
            set { Location = new Coordinate(value, Longitude); }
        }

        public double Longitude
        {
            get { return Location?.Longitude ?? 0; }
            set { Location = new Coordinate(Latitude, value); }
        }

        public string Data { get; set; }

        public bool IsClusterable
        {
            get { return false; }
        }

        #endregion
    }
}
