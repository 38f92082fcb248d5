// Stand-in for GMap.NET.WindowsPresentation GMapControl (with the slow-zoom, rotation and
// logical-coordinate members of the fork the map engine was written against). A renderer: it
// draws nothing and fetches no tiles; it keeps the view state (center, zoom, bearing), raises the
// zoom and position events, and converts between the view's pixels and latitude/longitude with
// the Mercator projection.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GMap.NET.MapProviders;
using GMap.NET.Projections;

namespace GMap.NET.WindowsPresentation
{
    public class GMapControl : Control, IDisposable
    {
        private double m_zoom;
        private PointLatLng m_position;

        public static double SlowZoomStep { get; set; }

        public static bool IsCtrlKeyRequiredForSlowZoom { get; set; }

        public event MapZoomChanged OnMapZoomChanged;

        public event PositionChanged OnPositionChanged;

        public event TileLoadComplete OnTileLoadComplete;

        public event EventHandler Zooming;

        public GMapControl()
        {
            RotateTransform = new RotateTransform();
            ScaleTransform = new ScaleTransform();
        }

        public int MinZoom { get; set; }

        public int MaxZoom { get; set; } = 17;

        public double Zoom
        {
            get { return m_zoom; }
            set
            {
                var zoom = Math.Max(MinZoom, Math.Min(MaxZoom, value));
                if (zoom != m_zoom)
                {
                    m_zoom = zoom;
                    OnMapZoomChanged?.Invoke();
                }
            }
        }

        public PointLatLng Position
        {
            get { return m_position; }
            set
            {
                m_position = value;
                OnPositionChanged?.Invoke(value);
            }
        }

        public float Bearing
        {
            get { return (float)-RotateTransform.Angle; }
            set { RotateTransform.Angle = -value; }
        }

        public GMapProvider MapProvider { get; set; }

        public GMaps Manager
        {
            get { return GMaps.Instance; }
        }

        public MouseButton DragButton { get; set; }

        public bool ShowCenter { get; set; }

        public bool IgnoreMarkerOnMouseWheel { get; set; }

        public MouseWheelZoomType MouseWheelZoomType { get; set; }

        public bool IsSlowZooming { get; set; }

        public bool IsSlowZoomEnabled { get; set; }

        public bool IsSmoothZoomEnabled { get; set; }

        public Brush BrushEmptytile { get; set; }

        public Brush BrushTileText { get; set; }

        public Brush BrushSelectedArea { get; set; }

        public Brush EmptyMapBackground { get; set; }

        public RotateTransform RotateTransform { get; private set; }

        public ScaleTransform ScaleTransform { get; private set; }

        /// <summary>Latitude/longitude box of the control's area.</summary>
        public RectLatLng ViewArea
        {
            get
            {
                var topLeft = FromLocalToLatLng(0, 0);
                var bottomRight = FromLocalToLatLng((int)ActualWidth, (int)ActualHeight);
                return new RectLatLng(topLeft.Lat, topLeft.Lng, bottomRight.Lng - topLeft.Lng, topLeft.Lat - bottomRight.Lat);
            }
        }

        public GPoint FromLatLngToLocal(PointLatLng point)
        {
            var zoom = (int)m_zoom;
            var pixel = MercatorProjection.Instance.FromLatLngToPixel(point, zoom);
            var center = MercatorProjection.Instance.FromLatLngToPixel(m_position, zoom);
            return new GPoint(pixel.X - center.X + (long)(ActualWidth / 2), pixel.Y - center.Y + (long)(ActualHeight / 2));
        }

        public PointLatLng FromLocalToLatLng(int x, int y)
        {
            var zoom = (int)m_zoom;
            var center = MercatorProjection.Instance.FromLatLngToPixel(m_position, zoom);
            return MercatorProjection.Instance.FromPixelToLatLng(center.X + x - (long)(ActualWidth / 2), center.Y + y - (long)(ActualHeight / 2), zoom);
        }

        /// <summary>Logical coordinates are the control's pixels here.</summary>
        public Point LogicalToPixel(Point logical)
        {
            return logical;
        }

        public Point PixelToLogical(Point pixel)
        {
            return pixel;
        }

        /// <summary>Moves the view by the given pixels.</summary>
        public void Offset(int x, int y)
        {
            Position = FromLocalToLatLng((int)(ActualWidth / 2) - x, (int)(ActualHeight / 2) - y);
        }

        public void ReloadMap()
        {
            OnTileLoadComplete?.Invoke(0);
        }

        /// <summary>Centers the view on the rectangle; the zoom is left as it is.</summary>
        public bool SetZoomToFitRect(RectLatLng rect)
        {
            Zooming?.Invoke(this, EventArgs.Empty);
            Position = new PointLatLng(rect.Lat - rect.HeightLat / 2, rect.Lng + rect.WidthLng / 2);
            return true;
        }

        public ImageSource ToImageSource()
        {
            var width = Math.Max(1, (int)ActualWidth);
            var height = Math.Max(1, (int)ActualHeight);
            var bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(this);
            return bitmap;
        }

        public void Dispose()
        {
        }
    }
}
