using System;
using System.Drawing;
using Lantedor.Geometry;
using Lantedor.QualaZo.Common.Enumerations;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// Where a read was taken, with the colours it is drawn in on the map.
    /// </summary>
    [Serializable]
    public sealed class VehicleLocation
    {
        public VehicleLocation(Guid readId, Point2D location, Color unitColor, Color zoneColor, Guid unitStateId, bool isHit, ReadType readType, int hitColor, string multipleHitInfo, bool isCovert)
        {
            ReadId = readId;
            Location = location;
            UnitColor = unitColor;
            ZoneColor = zoneColor;
            UnitStateId = unitStateId;
            IsHit = isHit;
            ReadType = readType;
            HitColor = hitColor;
            MultipleHitInfo = multipleHitInfo;
            IsCovert = isCovert;
        }

        public Guid ReadId { get; private set; }

        public Point2D Location { get; private set; }

        public Color UnitColor { get; private set; }

        public Color ZoneColor { get; private set; }

        /// <summary>
        /// ZoneColor as a WPF colour.
        /// </summary>
        public System.Windows.Media.Color ZoneColorWPF
        {
            get { return System.Windows.Media.Color.FromArgb(ZoneColor.A, ZoneColor.R, ZoneColor.G, ZoneColor.B); }
        }

        public Guid UnitStateId { get; private set; }

        public bool IsHit { get; private set; }

        public ReadType ReadType { get; private set; }

        public int HitColor { get; private set; }

        public string MultipleHitInfo { get; private set; }

        public bool IsCovert { get; private set; }
    }
}
