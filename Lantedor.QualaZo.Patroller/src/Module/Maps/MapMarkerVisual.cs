using System;
using System.Windows;
using System.Windows.Media;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.Geometry;
using Lantedor.Mapping.Interface;

namespace Lantedor.QualaZo.Patroller.Module.Maps
{
    /// <summary>
    /// A read or hit marker on the map: a disc in the item's colour at its location, ringed when
    /// selected.
    /// </summary>
    public abstract class MapMarkerVisual : MapVisualObject
    {
        private const double Radius = 8;

        protected MapMarkerVisual(Guid id)
            : base(id)
        {
        }

        protected Brush Fill { get; set; }

        public override void Render(IMapEngine mapEngine)
        {
            var pixel = Location.IsEmpty ? null : mapEngine.CoordinateToPixel(Location);
            using (var dc = RenderOpen())
            {
                if (pixel == null)
                    return;
                dc.DrawEllipse(Fill, IsSelected ? new Pen(Brushes.White, 3) : new Pen(Brushes.Black, 1), pixel.Value, Radius, Radius);
            }
        }
    }

    /// <summary>
    /// A hit on the map, in the hit's colour, at the location of its read.
    /// </summary>
    public class HitVisual : MapMarkerVisual
    {
        public HitVisual(Guid hitId, Brush color)
            : base(hitId)
        {
            Fill = color;
        }

        public HitType HitType { get; private set; }

        public Guid ReadId { get; private set; }

        public void Initialize(HitType hitType, Read read)
        {
            HitType = hitType;
            ReadId = read.Id;
            Location = read.Location ?? Coordinate.Empty;
        }
    }

    /// <summary>
    /// A read on the map, in the reads colour.
    /// </summary>
    public class ReadVisual : MapMarkerVisual
    {
        public ReadVisual(Guid readId, Color color, Coordinate location, PatrollerReadType readType)
            : base(readId)
        {
            Fill = new SolidColorBrush(color);
            Location = location;
            ReadType = readType;
        }

        public PatrollerReadType ReadType { get; }
    }
}
