/*
 * Draws one license-plate zone on a map as an outlined, faintly filled polygon in the zone's
 * color, with a centered bold label showing the zone name and rule name. The brushes are built and
 * frozen once, at construction. When the owning layer calls RenderZone, each point is projected to
 * pixels through the map engine and the shape is drawn. RenderName then sizes the label to the
 * zone's pixel bounds and draws it twice to add a shadow.
 */
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Module.Maps;
using Lantedor.Drawing;
using Lantedor.Geometry;
using Lantedor.Mapping.Interface;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Lantedor.QualaZo.Patroller.Mapping
{
    /// <summary>
    /// Visual that contains zone name, area and polygon.
    /// </summary>
    public class ZoneVisual : MapVisualObject
    {
        const double DefaultFontSize = 20.0;
        private readonly IMapEngine m_mapEngine;
        private readonly PatrollerNamedPolygon2D m_polygon;
        private SolidColorBrush m_fillBrush;
        private SolidColorBrush m_strokeBrush;
        private SolidColorBrush m_textBrush;
        private SolidColorBrush m_textShadowBrush;

        public override Guid LayerId => ZoneLayer.LayerId;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="mapEngine">Map engine instance.</param>
        /// <param name="polygon">Zone reference to render.</param>
        public ZoneVisual(IMapEngine mapEngine, PatrollerNamedPolygon2D polygon)
        {
            m_mapEngine = mapEngine;
            m_polygon = polygon;

            InitBrushes(polygon.ColorArgb);
        }

        /// <summary>
        /// Renders the zone visual.
        /// </summary>
        public void RenderZone()
        {
            // With no points, RenderOpen is never called, so the visual's content is not replaced.
            // The Min, Max and Average calls in the label code, which throw on an empty sequence,
            // are not reached.
            if (!m_polygon.Points.Any())
            {
                return;
            }

            var zoneGeometry = new StreamGeometry();
            using (var ctx = zoneGeometry.Open())
            {
                var points = new PointCollection();
                var firstPoint = m_mapEngine.CoordinateToPixel(m_polygon.Points.First().ToCoordinate());
                // If the first point cannot be projected, no figure is started and the polyline is
                // skipped. The geometry is then empty, but the label is still drawn.
                if (firstPoint != null)
                {
                    ctx.BeginFigure(firstPoint.Value, isFilled: true, isClosed: true);
                }

                foreach (var point in m_polygon.Points.Skip(1))
                {
                    var pointPt = m_mapEngine.CoordinateToPixel(point.ToCoordinate());
                    // Points the engine cannot project are left out of the outline rather than
                    // ending it.
                    if (pointPt != null)
                    {
                        points.Add(pointPt.Value);
                    }
                }

                if (firstPoint != null)
                {
                    ctx.PolyLineTo(points, isStroked: true, isSmoothJoin: true);
                }
            }

            using (var dc = RenderOpen())
            {
                // The label is drawn after the geometry in the same session, so it sits above the
                // fill.
                dc.DrawGeometry(m_fillBrush, new Pen(m_strokeBrush, 1), zoneGeometry);
                RenderName(dc);
            }
        }

        private void ComputeFontSize(FormattedText formattedText, double zoneWidth, double zoneHeight)
        {
            double fontSizeHeight = double.MaxValue;
            double fontSizeWidth = double.MaxValue;
            const int minimumPadding = 30;

            // The size shrinks in proportion to how far the text plus 30 pixels of padding
            // overflows the zone. For example, text 120 high in a zone 100 high gives 100*20/150 =
            // 13.3. Results under 4 become 0.10.
            if (formattedText.Height + minimumPadding > zoneHeight)
            {
                fontSizeHeight = (zoneHeight * DefaultFontSize) / (formattedText.Height + minimumPadding);

                if (fontSizeHeight < 4)
                {
                    fontSizeHeight = 0.10;
                }
            }

            if (formattedText.Width + minimumPadding > zoneWidth)
            {
                fontSizeWidth = (zoneWidth * DefaultFontSize) / (formattedText.Width + minimumPadding);

                if (fontSizeWidth < 4)
                {
                    fontSizeWidth = 0.10;
                }
            }

            // The smaller of the two sizes wins. If neither dimension overflowed, both stay
            // MaxValue and the text keeps its default size.
            var fontSize = fontSizeHeight < fontSizeWidth ? fontSizeHeight : fontSizeWidth;
            if (fontSize != double.MaxValue)
            {
                formattedText.SetFontSize(fontSize);
            }
        }

        private Point GetZoneCenterAndAdjustFontSize(FormattedText formattedText)
        {
            // The X and Y extremes of the points give the label's bounding corners, and their
            // averages give its anchor.
            var minLatP = m_polygon.Points.Min(p => p.X);
            var maxLatP = m_polygon.Points.Max(p => p.X);
            var minLgnP = m_polygon.Points.Min(p => p.Y);
            var maxLgnP = m_polygon.Points.Max(p => p.Y);

            double avgLgn = m_polygon.Points.Average(p => p.X);
            double avgLat = m_polygon.Points.Average(p => p.Y);

            var drawingTopLeft = m_mapEngine.CoordinateToPixel(new Coordinate(minLgnP, maxLatP));
            var drawingBottomRight = m_mapEngine.CoordinateToPixel(new Coordinate(maxLgnP, minLatP));
            var point = m_mapEngine.CoordinateToPixel(new Coordinate(avgLat, avgLgn));

            if (point != null && drawingTopLeft != null && drawingBottomRight != null)
            {
                ComputeFontSize(formattedText, drawingTopLeft.Value.X - drawingBottomRight.Value.X,
                    drawingTopLeft.Value.Y - drawingBottomRight.Value.Y);

                // TextAlignment.Center centers the text horizontally on X. Half of the already
                // resized height is taken off Y to center it vertically.
                var fY = point.Value.Y - (formattedText.Height / 2);
                var fX = point.Value.X;

                return new Point(fX, fY);
            }

            // If any projection fails, the label goes to the origin with its size unchanged.
            return new Point();
        }

        private void InitBrushes(int colorArgb)
        {
            // The packed int is split into its four channels; for example, 0x80FF0000 gives alpha
            // 128 and red 255.
            var zoneColor = System.Drawing.Color.FromArgb(colorArgb);
            m_strokeBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(zoneColor.A, zoneColor.R, zoneColor.G, zoneColor.B));

            m_fillBrush = m_strokeBrush.Clone();
            // The fill is the stroke color at 10% opacity.
            m_fillBrush.Opacity = 0.1;

            m_textBrush = m_strokeBrush.Clone();

            // That color should really not appear on maps.
            m_textShadowBrush = new SolidColorBrush(m_textBrush.Color.ToGrayscaleInverse());

            // Frozen brushes are immutable and can be shared across renders and threads without
            // change tracking.
            m_fillBrush.Freeze();
            m_strokeBrush.Freeze();
            m_textBrush.Freeze();
            m_textShadowBrush.Freeze();
        }

        private void RenderName(DrawingContext dc)
        {
            var labelText = m_polygon.Name + Environment.NewLine + "[" + m_polygon.RuleName + "]";
            var pixelsPerDip = VisualTreeHelper.GetDpi(this).PixelsPerDip;

            var formattedText = new FormattedText(
                   labelText,
                   CultureInfo.CurrentUICulture,
                   FlowDirection.LeftToRight,
                   new Typeface("Verdana"),
                   DefaultFontSize,
                   m_textShadowBrush,
                   pixelsPerDip)
            {
                TextAlignment = TextAlignment.Center
            };

            formattedText.SetFontWeight(FontWeights.Bold);

            var location = GetZoneCenterAndAdjustFontSize(formattedText);

            // The text is first drawn in the shadow brush one pixel down and right. It is then
            // recolored and drawn again at the anchor, so the shadow lies behind it.
            dc.DrawText(formattedText, new Point(location.X + 1, location.Y + 1)); // Shadow.
            formattedText.SetForegroundBrush(m_textBrush);
            dc.DrawText(formattedText, location);
        }
    }
}
