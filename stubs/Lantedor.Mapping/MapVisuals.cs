// Stand-in for the maker's Lantedor.Mapping map visuals: a text label placed on the map.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using Lantedor.Geometry;
using Lantedor.Mapping.Interface;

namespace Lantedor.Mapping.MapVisuals
{
    public class TextVisual : MapVisualObject
    {
        public TextVisual(string text, Coordinate location, Guid id)
            : base(id)
        {
            Text = text;
            Location = location;
        }

        public string Text { get; }

        /// <summary>The text at its location, placed by the engine, as a marker is drawn.</summary>
        public override void Render(IMapEngine mapEngine)
        {
            var pixel = Location.IsEmpty ? null : mapEngine.CoordinateToPixel(Location);
            using (var dc = RenderOpen())
            {
                if (pixel != null)
                    dc.DrawText(new FormattedText(Text ?? string.Empty, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 12, Brushes.Black, 1.0), pixel.Value);
            }
        }
    }
}
