using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Lantedor.Geolocation;
using Lantedor.Geometry;
using Lantedor.Mapping.Interface;
using Lantedor.Mapping.Interface.Utils;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsPresentation;
using Color = System.Windows.Media.Color;
using GeoReference = Lantedor.Mapping.Interface.GeoReference;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using GMapControl = GMap.NET.WindowsPresentation.GMapControl;
using Matrix = System.Windows.Media.Matrix;
using Point = System.Windows.Point;

namespace Lantedor.Mapping.Engine.GreatMaps
{
    /// <summary>
    /// Base class for all the GreatMaps
    /// </summary>
    public abstract partial class GreatMap : UserControl, IMapEngine, IDisposable, IMapEngineOptions, IMapProviderSupport
    {
        #region Fields

        /// <summary>
        /// register the dependency property for LockDisplay
        /// </summary>
        public static readonly DependencyProperty LockDisplayProperty =
            DependencyProperty.Register("LockDisplay", typeof(bool), typeof(GreatMap),
                                        new PropertyMetadata(false));

        /// <summary>
        /// Compare decimal degree coordinates with this tolerance.  
        /// </summary>
        public const double DecimalDegreeTolerance = 1E-06;

        /// <summary>
        /// Active margin when zooming on single point geo-localized map.
        /// The margin is in decimal degree.
        /// 
        /// (0.00015, 0.00015) Represents high margin.
        /// (0.000075, 0.000075) Represents low margin.
        /// </summary>
        private const double SinglePointZoomMargin = 0.00015;

        /// <summary>
        /// Current heading
        /// </summary>
        private Heading m_heading;
        
        /// <summary>
        /// Geo-reference used to bind the logical display with the actual display.
        /// </summary>
        private GeoReference m_geoReference;

        /// <summary>
        /// Different options supported by the current GreatMap
        /// </summary>
        private GreatMapOptions m_options;

        /// <summary>
        /// Position of the mouse when releasing the left button on the map
        /// </summary>
        private Point m_panEndPoint;

        /// <summary>
        /// Position of the mouse when pressing the left button on the map
        /// </summary>
        private Point m_panStartPoint;

        /// <summary>
        /// True if the map control is completely loaded, otherwise false
        /// </summary>
        private bool m_isLoaded;

        /// <summary>
        /// Store the current zoom level. 
        /// </summary>
        private double m_previousZoom;

        /// <summary>
        /// True while the map is being rotated.
        /// </summary>
        private bool m_isRotating;

        /// <summary>
        /// Store the changes of the applied map rotation
        /// </summary>
        private double m_rotationDelta;

        /// <summary>
        /// Have a backup of the rotationValue even if it changes outside the app. For example in Debug.
        /// </summary>
        private double m_previousRotation;

        /// <summary>
        /// Helper to transform from GeoReference to World projected view
        /// </summary>
        private Matrix m_geoTransformationMatrix;

        /// <summary>
        /// Inverse of the geo transformation matrix
        /// </summary>
        private Matrix m_geoTransformationMatrixInverse;

        #endregion

        #region Properties

        /// <summary>
        /// True while the user is panning the map
        /// </summary>
        public bool IsPanning { get; set; }

        /// <summary>
        /// Features supported by this map engine
        /// </summary>
        public virtual IMapEngineFeaturesSet FeaturesSet
        {
            get { return new MapEngineFeaturesSet(true); }
        }

        /// <summary>
        /// Geo-reference used to bind the logical display with the actual display.
        /// </summary>
        public virtual GeoReference GeoReference
        {
            get { return m_geoReference; }
            set
            {
                m_geoReference = value;
                if (m_geoReference != null)
                {
                    m_geoTransformationMatrix = m_geoReference.GetTransformationMatrix();
                    // Matrix is a struct, so this assignment copies it; inverting the copy leaves
                    // m_geoTransformationMatrix unchanged and the two fields hold forward and
                    // inverse transforms.
                    m_geoTransformationMatrixInverse = m_geoTransformationMatrix;
                    // Matrix.Invert throws InvalidOperationException when the matrix is not
                    // invertible (determinant zero), so a degenerate geo-reference fails here, in
                    // the setter.
                    m_geoTransformationMatrixInverse.Invert();
                }
                else
                {
                    // A default Matrix is the identity, so with no geo-reference both conversions
                    // pass coordinates through unchanged.
                    m_geoTransformationMatrix = new Matrix();
                    m_geoTransformationMatrixInverse = new Matrix();
                }
            }
        }

        /// <summary>
        /// Indicate if the map is geo-localized
        /// </summary>
        public virtual bool IsGeoLocalized
        {
            get { return true; }
        }

        /// <summary>
        /// True if the map control is loaded and measured
        /// </summary>
        public bool IsMapLoaded
        {
            // IsMeasureValid is also required because the pixel conversions depend on ActualWidth
            // and ActualHeight, which are meaningless before the first measure pass.
            get { return m_map != null && m_map.IsLoaded && m_map.IsMeasureValid; }
        }

        /// <summary>
        /// Minimum angle used to snap the map rotation
        /// </summary>
        public int MinAngleToRotateMap { get; set; }

        /// <summary>
        /// Lock the display of the map
        /// </summary>
        public bool LockDisplay
        {
            get { return (bool)GetValue(LockDisplayProperty); }
            set { SetValue(LockDisplayProperty, value); }
        }

        /// <summary>
        /// Rotation applied to the map control
        /// </summary>
        public RotateTransform RotateTransform
        {
            get { return m_map != null ? m_map.RotateTransform : null; }
        }

        /// <summary>
        /// Scale applied to the map control
        /// </summary>
        public ScaleTransform ScaleTransform
        {
            get { return m_map != null ? m_map.ScaleTransform : null; }
        }

        /// <summary>
        /// Snap the map rotation to the nearest multiple of 90 degrees
        /// </summary>
        public bool SnapMapRotationTo90Degrees { get; set; }

        /// <summary>
        /// The underlying map control
        /// </summary>
        public object UnderlyingMapControl
        {
            get { return m_map; }
        }

        /// <summary>
        /// Options of the current GreatMap
        /// </summary>
        protected GreatMapOptions Options
        {
            get
            {
                if (m_options == null)
                {
                    m_options = new GreatMapOptions();
                }
                return m_options;
            }
        }

        #endregion

        #region Events

        public event EventHandler EndZoom;

        public event EventHandler StartPan;

        public event EventHandler MapLoaded;

        public event EventHandler StartZoom;

        public event EventHandler Zooming;

        public event EventHandler ViewChanged;

        public new event EventHandler<HandledEventArgs> MouseDown;

        public event EventHandler MapStyleChanged;

        public event EventHandler ModeInitialized;

        public event EventHandler<ModeNotAvailableEventArgs> ModeNotAvailable;

        public event EventHandler<PanningEventArgs> EndPan;

        public event EventHandler<PanningProgressEventArgs> PanningProgress;

        public new event EventHandler<MapMouseEventArgs> MouseUp;

        public new event EventHandler<MapMouseEventArgs> MouseMove;

        public event EventHandler Ready;

        public new event EventHandler<SizeChangedEventArgs> SizeChanged;

        public event EventHandler<CenterPointChangedEventArgs> CenterPointChanged;

        public event EventHandler<RotationEventArgs> MapRotated;

        #endregion

        #region Defaults

        static GreatMap()
        {
            // These are static settings on GMapControl, so they are applied once per process and
            // are shared by every map instance rather than set per control.
            GMapControl.SlowZoomStep = GreatMapConfiguration.Config.SlowZoomStep;
            GMapControl.IsCtrlKeyRequiredForSlowZoom = GreatMapConfiguration.Config.IsCtrlKeyRequiredForSlowZoom;
        }

        /// <summary>
        /// Initialize new instance of GreatMap
        /// </summary>
        protected GreatMap()
        {
            // InstalledUICulture is the language of the operating system installation, not the
            // current thread's UI culture, so the tile labels follow the OS language.
            CultureInfo currentCulture = CultureInfo.InstalledUICulture;
            GMap.NET.MapProviders.GMapProvider.Language = GetOSLanguageType(currentCulture.TwoLetterISOLanguageName.ToLower());
            // The proxy and credentials are static on GMapProvider, so every instance reassigns
            // the same process-wide values.
            GMap.NET.MapProviders.GMapProvider.WebProxy = WebRequest.GetSystemWebProxy();
            // Credentials are set on the object returned by GetSystemWebProxy, so the proxy must
            // already be assigned on the line above.
            GMap.NET.MapProviders.GMapProvider.WebProxy.Credentials = CredentialCache.DefaultNetworkCredentials;
            m_heading = new Heading {MapDegree = 0};
            // The provider settings above are static and come before InitializeComponent, so they
            // are in place before m_map exists and can request tiles.
            InitializeComponent();

            m_map.DragButton = MouseButton.Left;
            m_map.IgnoreMarkerOnMouseWheel = true;
            m_map.MinZoom = 1;
            m_map.MaxZoom = 23;
            // The previous zoom is captured before SetZoomLevel(3). The zoom handler only fires
            // when the zoom differs from the stored value, so the initial change to level 3 is
            // seen as a real zoom change.
            m_previousZoom = m_map.Zoom;
            SetZoomLevel(3);
            m_map.ShowCenter = false;
            m_map.MouseWheelZoomType = MouseWheelZoomType.MousePositionWithoutCenter;
            m_map.IsSmoothZoomEnabled = true;
            m_map.BrushEmptytile = Brushes.DimGray;
            m_map.BrushTileText = Brushes.Black;
            m_map.BrushSelectedArea = Brushes.Transparent;

            Loaded += OnMapLoaded;
            m_map.MouseUp += OnMapMouseUp;
            m_map.PreviewMouseDown += OnMapMouseDown;
            m_map.MouseMove += OnMapMouseMove;
            m_map.SizeChanged += OnSizeChanged;

            m_map.OnMapZoomChanged += OnMapZoomChanged;
            m_map.OnPositionChanged += OnMapOnCurrentPositionChanged;
            m_map.OnTileLoadComplete += OnMapTileLoadComplete;
            m_map.Zooming += OnMapZooming;
        }

        private GPoint m_previousCenterPoint = GPoint.Empty;

        /// <summary>
        /// Dispose resources
        /// </summary>
        public void Dispose()
        {
            Loaded -= OnMapLoaded;
            if (m_map != null)
            {
                m_map.MouseUp -= OnMapMouseUp;
                m_map.PreviewMouseDown -= OnMapMouseDown;
                m_map.MouseMove -= OnMapMouseMove;
                m_map.SizeChanged -= OnSizeChanged;

                m_map.OnMapZoomChanged -= OnMapZoomChanged;
                m_map.OnPositionChanged -= OnMapOnCurrentPositionChanged;
                m_map.OnTileLoadComplete -= OnMapTileLoadComplete;
                m_map.Zooming -= OnMapZooming;

                // Tile caching is cancelled before Dispose so that no background caching is still
                // running against a disposed control.
                m_map.Manager.CancelTileCaching();                
                m_map.Dispose();
                // Setting the field to null makes every m_map null check in the public methods
                // turn into a no-op after disposal.
                m_map = null;
            }            
        }

        ~GreatMap()
        {
            // The finalizer only cancels tile caching. It does not detach handlers or dispose the
            // control, so that work is done only by an explicit Dispose call.
            if(m_map != null)
            {
                m_map.Manager.CancelTileCaching();
            }
        }

        /// <summary>
        /// Call when the map control is completely loaded
        /// </summary>
        private void OnMapLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once, for example when the control is re-parented.
            // MapLoaded is raised only the first time, and later loads only refresh listeners
            // through ViewChanged.
            if (m_isLoaded)
            {
                OnViewChanged();
            }
            else
            {
                m_isLoaded = true;
                var handler = MapLoaded;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// This event is joined to PreviewMouseDown of the map control
        /// </summary>
        /// <param name="sender">The object that fire the event</param>
        /// <param name="e">Information that describe the event</param>
        private void OnMapMouseDown(object sender, MouseEventArgs e)
        {
            var handler = MouseDown;
            if (handler != null)
            {
                // The incoming Handled state is passed to subscribers and copied back, so a
                // subscriber can cancel the map's own handling of the press, including the drag it
                // would otherwise start.
                var mouseDownArgs = new HandledEventArgs(e.Handled);
                handler(this, mouseDownArgs);
                e.Handled = mouseDownArgs.Handled;
            }
        }

        /// <summary>
        /// Call when the mouse is moving on the map control
        /// </summary>
        /// <param name="sender">The object that fire the event</param>
        /// <param name="e">The object that describe the received event</param>
        private void OnMapMouseMove(object sender, MouseEventArgs e)
        {
            // Panning is detected from the live button state on mouse move rather than from a
            // press event. The first move with the left button held starts the pan and records its
            // origin.
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                if (!IsPanning)
                {
                    IsPanning = true;
                    m_panStartPoint = Mouse.GetPosition(this);
                    var startPanHandler = StartPan;
                    if (startPanHandler != null)
                    {
                        startPanHandler(this, EventArgs.Empty);
                    }
                }
                else
                {
                    OnPanningProgress(e);
                }
                // The move is marked handled only while the left button is down.
                e.Handled = true;
            }
            else if (IsPanning)
            {
                // If the button was released outside the control, no MouseUp reaches it. The flag
                // is cleared here, but no EndPan is raised in that case.
                IsPanning = false;
            }

            var handler = MouseMove;
            if(handler != null)
            {
                // MouseMove subscribers always receive null arguments and must not read them.
                handler(this, null);
            }
        }

        /// <summary>
        /// Call when the mouse is moving on the map control and if the user is panning
        /// </summary>
        /// <param name="e">The object that describe the received event</param>
        private void OnPanningProgress(MouseEventArgs e)
        {
            var handler = PanningProgress;
            if (handler != null)
            {
                Point currentPoint = e.GetPosition(this);
                // The delta is measured from the pan origin, not from the previous move. For
                // example, a start at (100, 50) and a current position of (130, 40) gives a delta
                // of (30, -10).
                Point delta = new Point(currentPoint.X - m_panStartPoint.X, currentPoint.Y - m_panStartPoint.Y);
                handler(this, new PanningProgressEventArgs(m_panStartPoint, delta));
            }
        }

        /// <summary>
        /// This event is joined to MouseUp of the map control
        /// </summary>
        /// <param name="sender">The object that fire the event</param>
        /// <param name="e">The object that describe the received event</param>
        private void OnMapMouseUp(object sender, MouseButtonEventArgs e)
        {
            m_panEndPoint = Mouse.GetPosition(this);

            if (MouseUp != null && m_map != null)
            {
                // Casting to int truncates fractional device-independent pixels before the
                // conversion.
                var coordinate = PixelToCoordinate((int)m_panEndPoint.X, (int)m_panEndPoint.Y);
                MouseUp(this, new MapMouseEventArgs(coordinate.Lat, coordinate.Lng, string.Empty, e.ChangedButton));
            }

            if (IsPanning)
            {
                IsPanning = false;
                var panEventHandler = EndPan;

                if (panEventHandler != null)
                {
                    panEventHandler(this, new PanningEventArgs(m_panStartPoint, m_panEndPoint));
                    // ViewChanged after a drag is raised only when EndPan has a subscriber. With
                    // no EndPan handler, a finished drag raises no ViewChanged from here.
                    OnViewChanged();
                }
            }
        }

        /// <summary>
        /// Call when the current position of the map changed
        /// </summary>
        /// <param name="point">The new position</param>
        private void OnMapOnCurrentPositionChanged(PointLatLng point)
        {
            OnViewChanged();
            // The center is stored in pixels after each move, and the next zoom change uses it to
            // report how far the center shifted.
            m_previousCenterPoint = CoordinateToPixel(point);
        }

        /// <summary>
        /// Call when all the tiles are loaded on the map
        /// </summary>
        /// <param name="elapsedMilliseconds">Time taken to load the tiles</param>
        private void OnMapTileLoadComplete(long elapsedMilliseconds)
        {
            var handler = Ready;
            if(handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Call when the zoom value is modified on the map control
        /// </summary>
        private void OnMapZoomChanged()
        {
            // This compares zoom levels using the degree tolerance, so zoom changes smaller than
            // 1E-06 are ignored as noise. StartZoom and EndZoom are both raised here, inside a
            // single callback.
            if (m_map != null && Math.Abs(m_map.Zoom - m_previousZoom) > DecimalDegreeTolerance)
            {
                var handler = StartZoom;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
                OnViewChanged();
                // m_previousCenterPoint stays empty until the first position change, so no
                // CenterPointChanged is raised before then.
                if (!m_previousCenterPoint.IsEmpty && CenterPointChanged != null)
                {
                    var currentCenterPoint = CoordinateToPixel(m_map.Position);
                    // The delta is the previous center minus the current one, both converted at
                    // the new zoom. The zoom delta has the same sign convention: previous minus
                    // current, so it is positive when zooming out.
                    var delta = new Point(m_previousCenterPoint.X - currentCenterPoint.X, m_previousCenterPoint.Y - currentCenterPoint.Y);

                    CenterPointChanged(this, new CenterPointChangedEventArgs(delta, m_previousZoom - m_map.Zoom));
                }
                // Both stored values are refreshed only after CenterPointChanged, so subscribers
                // see the delta against the state from before this zoom.
                m_previousZoom = m_map.Zoom;                
                m_previousCenterPoint = CoordinateToPixel(m_map.Position);

                var endZoomHandler = EndZoom;
                if (endZoomHandler != null)
                {
                    endZoomHandler(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Call when zoom option is being modified and is not complete yet.
        /// </summary>
        /// <param name="sender">The object that fire the event</param>
        /// <param name="e">The object that describe the received event</param>
        private void OnMapZooming(object sender, EventArgs e)
        {
            var handler = Zooming;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Call when the size of the map control is modified
        /// </summary>
        /// <param name="sender">The object that fire the event</param>
        /// <param name="e">The object that describe the received event</param>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var handler = SizeChanged;
            if (handler != null)
            {
                handler(this, e);
            }
            OnViewChanged();
        }

        #endregion

        #region IMapEngineOptions Members

        /// <summary>
        /// Load data and update all GreatMap options 
        /// </summary>
        /// <param name="data">The data that contains the options to load</param>
        public void LoadOptions(byte[] data)
        {
            Options.LoadOptions(data);
            if (m_map != null)
            {
                // The GMDB file is imported whenever options load, whatever the LocalCaching
                // setting is.
                m_map.Manager.ImportFromGMDB(Options.LocalCacheFile);
                // When local caching is on, tiles come only from the cache, so areas missing from
                // the imported file render as empty tiles.
                m_map.Manager.Mode = FeaturesSet.SupportsDataCaching && Options.LocalCaching ? AccessMode.CacheOnly : AccessMode.ServerAndCache;
            }
        }

        /// <summary>
        /// Clear all cached tiles
        /// </summary>
        public void Clear()
        {
        }

        #endregion

        #region IMapEngine Members

        /// <summary>
        /// Raise an event on the current map
        /// </summary>
        /// <param name="e">Event to raise</param>
        public void ForwardEvent(RoutedEventArgs e)
        {
            if(m_map != null)
            {
                m_map.RaiseEvent(e);
            }
        }

        /// <summary>
        /// Indicate if a segment as least one point is visible on the map.
        /// </summary>
        /// <param name="segment">Segment to check</param>
        /// <returns>True if the segment is visible false otherwise</returns>
        public bool IsSegmentVisible(ITrajectorySegment segment)
        {
            double fromX = 0;
            double toX = 0;
            double fromY = 0;
            double toY = 0;
            Coordinate to = segment.End.ToCoordinate();
            Coordinate from = segment.Start.ToCoordinate();
            // A null result, meaning no map, leaves the point at (0, 0), which is inside the
            // bounds rectangle.
            Point? screenPositionFrom = CoordinateToPixel(from);

            if (screenPositionFrom.HasValue)
            {
                fromX = screenPositionFrom.Value.X;
                fromY = screenPositionFrom.Value.Y;
            }
            Point? screenPositionTo = CoordinateToPixel(to);
            if (screenPositionTo.HasValue)
            {
                toX = screenPositionTo.Value.X;
                toY = screenPositionTo.Value.Y;
            }
            var p1 = new Point(fromX, fromY);
            var p2 = new Point(toX, toY);
            return Utilities.SegmentIntersectRectangle(GetBounds(), p1, p2);
        }

        /// <summary>
        /// Get the current portion view of the map expressed in pixel.
        /// </summary>
        /// <returns>The portion view</returns>
        public Rect GetBounds()
        {
            var bounds = new Rect();

            if (m_map != null)
            {
                bounds.X = 0;
                bounds.Y = 0;
                bounds.Width = m_map.ActualWidth;
                bounds.Height = m_map.ActualHeight;
            }
            return bounds;
        }

        /// <summary>
        /// Get the current portion view of the map expressed in coordinates.
        /// </summary>
        /// <param name="withProjectionCorrection">Boolean determined whether or not the returned rectangle should be corrected for projection distortion</param>
        /// <returns>The portion view</returns>
        public LatLngRectangle GetViewArea(bool withProjectionCorrection)
        {
            // With no map, the whole earth is reported as visible.
            LatLngRectangle viewArea = LatLngRectangle.Earth;

            if (m_map != null)
            {
                double height = m_map.ActualHeight;
                double width = m_map.ActualWidth;

                if (withProjectionCorrection)
                {
                    // All four corners are converted because rotation or a geo-reference transform
                    // can make the view non-axis-aligned. The result is the enclosing box.
                    Coordinate northWest = PixelToCoordinate(new Point(0, 0));
                    Coordinate northEast = PixelToCoordinate(new Point(width, 0));
                    Coordinate southWest = PixelToCoordinate(new Point(0, height));
                    Coordinate southEast = PixelToCoordinate(new Point(width, height));
                    double north = Math.Max(northWest.Latitude, northEast.Latitude);
                    double south = Math.Min(southWest.Latitude, southEast.Latitude);
                    var east = Math.Max(northEast.Longitude, southEast.Longitude);
                    var west = Math.Min(northWest.Longitude, southWest.Longitude);
                    viewArea = new LatLngRectangle(north, west, south, east);

                }
                else
                {
                    // Only two opposite corners are used here, so the result is exact only when
                    // the view is not rotated.
                    Coordinate resNW = PixelToCoordinate(new Point(0, 0));
                    Coordinate resSE = PixelToCoordinate(new Point(width, height));
                    viewArea = new LatLngRectangle(resNW.Latitude, resNW.Longitude, resSE.Latitude, resSE.Longitude);
                }
            }
            return viewArea;
        }

        /// <summary>
        /// Check if the coordinate is visible on the map
        /// </summary>
        public bool IsPositionVisible(Coordinate coordinate)
        {
            if (m_map == null)
            {
                return false;
            }
            // The projection-corrected area is used so that points near the corners of a rotated
            // view still count as visible.
            return GetViewArea(true).Contains(coordinate.Latitude, coordinate.Longitude);
        }

        /// <summary>
        /// Coordinate coming in terms of general GeoReference then unprojected to get real world coordinate.
        /// </summary>
        private Coordinate FromProjectedToWorld(Coordinate coordinate)
        {
            // Coordinates map to Point as (X = Longitude, Y = Latitude) and back, and this order
            // must match FromWorldToProjected.
            Point ret = m_geoTransformationMatrixInverse.Transform(new Point(coordinate.Longitude, coordinate.Latitude));
            return new Coordinate(ret.Y,
                                  ret.X);
        }

        /// <summary>
        /// Coordinate coming in terms of plain world view then projected to get GeoReference coordinate.
        /// </summary>
        private Coordinate FromWorldToProjected(Coordinate coordinate)
        {
            Point ret = m_geoTransformationMatrix.Transform(new Point(coordinate.Longitude, coordinate.Latitude));
            return new Coordinate(ret.Y,
                                  ret.X);
        }

        private bool IsGeoReference() 
        {
            // A geo-reference that is set but not valid is treated as no geo-reference, and plain
            // latitude and longitude conversion is used.
            return m_geoReference != null && m_geoReference.IsValid;
        }

        /// <summary>
        /// Convert a world pixel position to a coordinates system that can be understood by a mapping engine
        /// </summary>
        /// <param name="pixel">The pixel position to convert</param>
        /// <returns>The coordinate corresponding to the pixel</returns>
        public Coordinate PixelToWorldCoordinate(Point pixel)
        {
            Coordinate coordinate = Coordinate.Empty;
            if (m_map != null)
            {
                // Unlike PixelToCoordinate, this always ignores the geo-reference.
                PointLatLng latLng = m_map.FromLocalToLatLng((int)pixel.X, (int)pixel.Y);
                coordinate = new Coordinate(latLng.Lat, latLng.Lng);
            }
            return coordinate;
        }

        /// <summary>
        /// Convert a coordinates system that can be understood by a mapping engine to a pixel position
        /// </summary>
        /// <param name="coordinate">The coordinate to convert</param>
        /// <returns>The pixel position corresponding to the coordinate</returns>
        public virtual Point? CoordinateToPixel(Coordinate coordinate)
        {
            if (m_map != null)
            {
                if (IsGeoReference())
                {
                    Coordinate worldCoordinate = FromProjectedToWorld(coordinate);
                    // In geo-referenced mode, the projected coordinate is inverted back to a
                    // logical world point and passed to LogicalToPixel, not to the lat/lng path.
                    return m_map.LogicalToPixel(new Point(worldCoordinate.Longitude,worldCoordinate.Latitude));
                }
                GPoint pos = m_map.FromLatLngToLocal(new PointLatLng(coordinate.Latitude, coordinate.Longitude));
                return new Point(pos.X, pos.Y);
            }
            return null;
        }

        public SegmentVisibility SegmentToPixel(Coordinate from, Coordinate to, out Point? startPoint, out Point? endPoint)
        {
            endPoint = null;
            startPoint = null;
            SegmentVisibility visibility = SegmentVisibility.None;
            if (m_map != null)
            {
                // Visibility is tested against GMap's unrotated ViewArea, using raw lat/lng with
                // no geo-reference transform.
                bool toVisibility = m_map.ViewArea.Contains(new PointLatLng(to.Latitude, to.Longitude));
                bool fromVisibility = m_map.ViewArea.Contains(new PointLatLng(from.Latitude, from.Longitude));
                if (fromVisibility || toVisibility)
                {
                    var fromGPoint = CoordinateToPixel(new PointLatLng(from.Latitude, from.Longitude));
                    var toGPoint = CoordinateToPixel(new PointLatLng(to.Latitude, to.Longitude));
                    // Both end points are returned even when only one end is visible. They are
                    // then in pixels and may lie off screen.
                    startPoint = new Point(fromGPoint.X, fromGPoint.Y);
                    endPoint = new Point(toGPoint.X, toGPoint.Y);
                    visibility = fromVisibility && toVisibility ? SegmentVisibility.Full : SegmentVisibility.Partial;
                }
            }
            return visibility;
        }

        /// <summary>
        /// Set the background color of the map
        /// </summary>
        /// <param name="color">The new background color</param>
        public void SetBackgroundColor(Color color)
        {
            m_map.EmptyMapBackground = new SolidColorBrush(color);
        }

        /// <summary>
        /// Set new map information
        /// </summary>
        public void SetMapInformation(IMapInformation info)
        {
            //No implemented
        }

        /// <summary>
        /// Set new provider on the map
        /// </summary>
        /// <param name="providerId">Guid of the new provider</param>
        public void SetProvider(Guid providerId)
        {
            // An unknown Guid is ignored, and the current provider stays in place.
            var neededProvider = GMapProviders.List.FirstOrDefault(x => x.Id == providerId);
            if (neededProvider != null)
            {
                SetProvider(neededProvider);
            }
        }

        /// <summary>
        /// Set new provider on the map
        /// </summary>
        /// <param name="provider">The new provider</param>
        public void SetProvider(IMapProvider provider)
        {
            var gmap = provider as GMapProvider;
            if (gmap != null)
            {
                SetProvider(gmap);
            }
        }

        /// <summary>
        /// The result is pixels per meter across the top edge of the view, measured at the given
        /// latitude. For example, 800 px over 400 m gives 2. It returns 0 when the two edges
        /// convert to the same longitude.
        /// </summary>
        public virtual double GetScale(double latitude)
        {
            double result = 0;

            // get the left side (of the displayed portion) geo position and right side geo position 
            // to know the effective meter distance on the current display.
            // This is the slowest but only solution
            double width = ActualWidth;
            Coordinate leftPosition = PixelToCoordinate(new Point(0, 0));
            Coordinate rightPosition = PixelToCoordinate(new Point(width, 0));

            // Only longitude changes between the two points, so rotation and the latitude of the
            // edges themselves are ignored.
            double metersWidth = GeoTools.GetDistanceInMeters(latitude, rightPosition.Longitude, latitude, leftPosition.Longitude);

            if (metersWidth != 0)
            {
                result = width/metersWidth;
            }

            return result;
        }

        /// <summary>
        /// Get the current Map control size.
        /// </summary>
        /// <returns>map control size</returns>
        public Size GetMapControlSize()
        {
            return new Size(this.ActualWidth, this.ActualHeight);
        }

        /// <summary>
        /// Snapshot of the loaded map
        /// </summary>
        /// <returns>Image of the map</returns>
        public ImageSource DrawToImage()
        {
            ImageSource imageSource = null;
            if (m_map != null)
            {
                imageSource = m_map.ToImageSource();
            }
            return imageSource;
        }

        /// <summary>
        /// End the pan started by the StartPan method
        /// </summary>
        public void EndContinuousPan()
        {
        }

        /// <summary>
        /// Focus the map
        /// </summary>
        public void Focus()
        {
            if(m_map != null)
            {
                m_map.Focus();
            }
        }

        /// <summary>
        /// Apply new zoom level for maximum zoom level 
        /// </summary>
        /// <param name="zoomLevel">The new zoom_level</param>
        public void SetMaxZoomLevel(int zoomLevel)
        {
            if (m_map != null)
            {
                // Bing providers are capped at 19, so a request for 23 becomes 19. Other providers
                // keep the requested value.
                int maxZoomLevelForProvider = GetMaxZoomLevelForMapProvider(m_map.MapProvider, zoomLevel);
                if (maxZoomLevelForProvider < zoomLevel)
                {
                    zoomLevel = maxZoomLevelForProvider;
                }
                m_map.MaxZoom = zoomLevel;
            }
        }

        /// <summary>
        /// Get the max zoom level of the map
        /// </summary>
        /// <returns>The current zoom level</returns>
        public int GetMaxZoomLevel()
        {
            int result = 0;
            if (m_map != null)
            {
                result = m_map.MaxZoom;
            }
            return result;
        }

        /// <summary>
        /// Get the geo position of the map
        /// </summary>
        /// <returns>The current center coordinate</returns>
        public Coordinate GetCenter()
        {
            Coordinate center = Coordinate.Empty;
            if (m_map != null)
            {
                center = new Coordinate(m_map.Position.Lat, m_map.Position.Lng);

                // With a geo-reference, the center is recomputed in projected coordinates from the
                // view area, because m_map.Position is in world lat/lng.
                if (IsGeoReference())
                {
                    LatLngRectangle viewAreaRect = GetViewArea(true);
                    center = new Coordinate((viewAreaRect.TopLeft.Latitude + viewAreaRect.BottomRight.Latitude)/2,
                        (viewAreaRect.TopLeft.Longitude + viewAreaRect.BottomRight.Longitude)/2);
                }
            }

            return center;
        }

        /// <summary>
        /// Indicate the current heading of the map
        /// </summary>
        /// <returns>The current heading of the map</returns>
        public double GetHeading()
        {
            double heading = 0;
            if (m_map != null)
            {
                heading = m_map.Bearing;
            }
            return heading;
        }

        public MapMode GetMapMode()
        {
            return MapMode.Unknown;
        }
        
        public MapStyle? GetMapStyle()
        {
            return MapStyle.Map;
        }

        /// <summary>
        /// Get the current rotation orientation offset
        /// </summary>
        /// <returns>The current rotation orientation offset</returns>
        public int GetOrientationRotationOffset()
        {
            return 0;
        }

        /// <summary>
        /// Get the current zoom level
        /// </summary>
        /// <returns>The current zoom level</returns>
        public double GetZoomLevel()
        {
            double result = 0;
            if (m_map != null)
            {
                result = m_map.Zoom;
            }
            return result;
        }

        /// <summary>
        /// Not implemented
        /// </summary>
        public void HideDashboard()
        {
            //Not implemented
        }

        /// <summary>
        /// Reload the map
        /// </summary>
        public void Load()
        {
            if (m_map != null && m_map.IsLoaded)
            {
                m_map.ReloadMap();
            }
        }

        /// <summary>
        /// Optimize the zoom value and the center position the given splines. The map will zoom or 
        /// reduce its zoom level in order to show all the splines
        /// </summary>
        /// <param name="coordinates">Coordinates</param>
        public void OptimizeMapView(List<Coordinate> coordinates)
        {
            if (m_map == null || coordinates == null || coordinates.Count == 0)
            {
                return;
            }

            var defaultRect = GetRectFromCoordinates(coordinates);
            // Slow zooming is turned on only for non-geolocalized maps and is not reset after the
            // fit.
            m_map.IsSlowZooming = !IsGeoLocalized && GreatMapConfiguration.Config.IsSlowZoomEnabled;
            m_map.SetZoomToFitRect(defaultRect);
        }

        private RectLatLng GetRectFromCoordinates(List<Coordinate> coordinates)
        {
            double lat, lng, w, h;

            List<Coordinate> genericCoordinate;
            if (IsGeoReference())
            {
                genericCoordinate = new List<Coordinate>(coordinates.Count);
                foreach (var coordinate in coordinates)
                {
                    Coordinate worldCoordinate = FromProjectedToWorld(coordinate);
                    // Geo-referenced points are turned back into geographic lat/lng here, because
                    // SetZoomToFitRect works in that space.
                    Coordinate realCoordinate =  GeoTools.LogicalToGeographic(new Point(worldCoordinate.Longitude, worldCoordinate.Latitude));
                    genericCoordinate.Add(realCoordinate);
                }
            }
            else
            {
                genericCoordinate = new List<Coordinate>(coordinates);
            }

            // A single point gets a tiny non-zero size. It is later raised to the margin in
            // geolocalized mode, or to 1 otherwise.
            if (genericCoordinate.Count == 1)
            {
                lng = genericCoordinate[0].Longitude;
                lat = genericCoordinate[0].Latitude;
                w = h = 1E-12;
            }
            else
            {
                lng = genericCoordinate.Min(c => c.Longitude);
                // RectLatLng is anchored at its top-left, so the anchor uses the maximum latitude
                // and the minimum longitude.
                lat = genericCoordinate.Max(c => c.Latitude);
                w = Math.Abs(genericCoordinate.Max(c => c.Longitude) - lng);
                h = Math.Abs(genericCoordinate.Min(c => c.Latitude) - lat);
            }

            // A single point at (0, 0) makes w and h equal 1E-12, not 0, so this whole-world case
            // is reached only by several points that are all at (0, 0).
            if (IsGeoLocalized && lat.Equals(0) && lng.Equals(0) && w.Equals(0) && h.Equals(0))
            {
                // Special case to show the whole world
                return new RectLatLng(90, -180, 360, 180);
            }
            else
            {
                double offset = 0;

                if(IsGeoLocalized)
                {
                    // If we are in geolocalized mode, the zoom function use another unit when computing visible area.
                    // therefore size will need adjustment, otherwise the while map will be visible.
                    // see also RectLatLng.Contains(point) which indicate how to project point
                    // NOD-9765 : easy to see when exporting a snapshot with only one camera.

                    // if we have one camera, zoom is impossible since w*h = 0
                    // give a decent margin to show a portion of the map
                    if (h < SinglePointZoomMargin && w < SinglePointZoomMargin)
                    {
                        // Half the margin is used to shift the anchor north and west, so a single
                        // point sits centered in a box 0.00015 degrees wide.
                        offset = SinglePointZoomMargin/2;
                    }
                    if (h < SinglePointZoomMargin)
                    {
                        h = SinglePointZoomMargin;
                    }
                    if (w < SinglePointZoomMargin)
                    {
                        w = SinglePointZoomMargin;
                    }
                }
                else
                {
                    // Floor-plan maps use logical units, so the box is at least 1 by 1 in those
                    // units.
                    w = w < 1 ? 1 : w;
                    h = h < 1 ? 1 : h;
                }

                // The latitude is raised and the longitude lowered by the same offset, which moves
                // the top-left corner outward around the point.
                return new RectLatLng(lat + offset, lng - offset, w, h);
            }
        }

        /// <summary>
        /// Pan the map on the east west axis by horizontal pixel and on the vertical 
        /// axis by vertical
        /// </summary>
        /// <param name="horizontal">The horizontal pixel to move</param>
        /// <param name="vertical">The vertical pixel to move</param>
        public void Pan(int horizontal, int vertical)
        {
            if (m_map != null)
            {
                var startPanHandler = StartPan;
                if (startPanHandler != null)
                {
                    startPanHandler(this, EventArgs.Empty);
                }
                // The offset is negated, so a positive horizontal value moves the view toward the
                // east rather than dragging the content east.
                m_map.Offset(-horizontal, -vertical);

                var endPanHandler = EndPan;
                if (endPanHandler != null)
                {
                    // EndPan is raised with null arguments here, unlike a mouse drag, so handlers
                    // must cope with a missing PanningEventArgs.
                    endPanHandler(this, null);
                }
            }
        }

        /// <summary>
        /// If not a geo-reference convert a pixel position to a coordinate of the map control
        /// else if geo-reference convert the pixel position to a geo-referenced coordinate.
        /// </summary>
        /// <param name="pixel">The pixel position to convert</param>
        /// <returns>The location calculated from the pixel and the current map view</returns>
        public virtual Coordinate PixelToCoordinate(Point pixel)
        {
            Coordinate coordinate = Coordinate.Empty;
            if (m_map != null)
            {
                if (IsGeoReference())
                {
                    Point logicalPosition = m_map.PixelToLogical(pixel);
                    // Logical Y becomes latitude and X becomes longitude before the projection
                    // transform.
                    coordinate = FromWorldToProjected(new Coordinate(logicalPosition.Y, logicalPosition.X));
                }
                else
                {
                    PointLatLng latLng = m_map.FromLocalToLatLng((int)pixel.X, (int)pixel.Y);
                    coordinate = new Coordinate(latLng.Lat, latLng.Lng);
                }
            }
            return coordinate;
        }

        /// <summary>
        /// Convert a logical position to a pixel position.
        /// </summary>
        public Point LogicalToPixel(Point logical)
        {
            Point point = new Point();
            if (m_map != null)
            {                
                point = m_map.LogicalToPixel(logical);
            }

            return point;
        }

        /// <summary>
        /// Map Point logical position (more often in discussion with GMap.NET API) to Lantedor standard pixel representation.
        /// </summary>
        public Point PixelToLogical(Point pixel)
        {
            Point point = new Point();

            if (m_map != null)
            {
                point = m_map.PixelToLogical(pixel);
            }

            return point;
        }

        /// <summary>
        /// Set the center of the map on the position represented by the coordinate object
        /// </summary>
        /// <param name="coordinate">The new center position</param>
        public void SetCenter(Coordinate coordinate)
        {
            if (m_map != null)
            {
                Coordinate center = coordinate;

                if (IsGeoReference())
                {
                    Coordinate worldCoordinate = FromProjectedToWorld(coordinate);
                    // SetCenter converts projected to world to geographic, which is the inverse of
                    // the path in PixelToCoordinate.
                    center = GeoTools.LogicalToGeographic(new Point(worldCoordinate.Longitude, worldCoordinate.Latitude));
                }

                m_map.Position = new PointLatLng(center.Latitude, center.Longitude);
            }
        }

        /// <summary>
        /// Set the center at the coordinate and zoom on the view area
        /// </summary>
        /// <param name="coordinate">The coordinate to center on</param>
        /// <param name="meters">The visible meters of the map view</param>
        public void SetCenterAndZoomLevelFromMeters(Coordinate coordinate, double meters)
        {
            // Obsolete, not supported
            SetCenter(coordinate);
        }

        /// <summary>
        /// Set the heading of the map
        /// </summary>
        /// <param name="heading">The new heading of the map</param>
        public void SetHeading(Heading heading)
        {
            // An equal heading is skipped, so no MapRotated event is raised for a repeated value.
            if (m_heading != heading)
            {
                m_heading = heading;
                RotateMap();
            }
        }

        /// <summary>
        /// Set the new zoom level of the map
        /// </summary>
        /// <param name="level">The new zoom level</param>
        public void SetZoomLevel(double level)
        {
            if (m_map != null)
            {
                m_map.Zoom = level;
            }
        }

        /// <summary>
        /// Set a meter value to the zoomlevel
        /// </summary>
        /// <param name="meters">Meters</param>
        public void SetZoomLevelFromMeters(double meters)
        {
            // Obsolete, not supported
        }

        /// <summary>
        /// Not implemented
        /// </summary>
        public void ShowDashboard()
        {
            //Not implemented
        }

        /// <summary>
        /// Start to move the map on the horizontal and vertical values
        /// </summary>
        /// <param name="horizontal">The horizontal value </param>
        /// <param name="vertical">The vertical value</param>
        public void StartContinuousPan(double horizontal, double vertical)
        {
            if(m_map != null)
            {
                // The fractional part of the values is truncated by the int cast, so values below
                // 1 in magnitude do not move the map.
                m_map.Offset((int)-horizontal, (int)-vertical);
            }
        }

        /// <summary>
        /// Zoom in the map portion view
        /// </summary>
        public void ZoomIn()
        {           
            if(m_map != null)
            {
                // The provider cap is applied to MaxZoom before the comparison, so a switch to
                // Bing caps zooming in at 19.
                int maxZoomLevelForMapProvider = GetMaxZoomLevelForMapProvider(m_map.MapProvider, m_map.MaxZoom);
                if (maxZoomLevelForMapProvider < m_map.MaxZoom)
                {
                    m_map.MaxZoom = maxZoomLevelForMapProvider;
                }
                double zoomLevel = GetZoomLevel();
                if (zoomLevel < m_map.MaxZoom)
                {
                    bool isSlowZoomEnabled = GreatMapConfiguration.Config.IsSlowZoomEnabled;
                    bool isCtrlKeyRequiredForSlowZoom = GreatMapConfiguration.Config.IsCtrlKeyRequiredForSlowZoom;
                    // Slow zoom is used only for non-geolocalized maps. It is the step taken with
                    // LeftCtrl held when Ctrl is required, and the step taken without LeftCtrl
                    // when it is not.
                    if ((!IsGeoLocalized && isSlowZoomEnabled && isCtrlKeyRequiredForSlowZoom && Keyboard.IsKeyDown(Key.LeftCtrl)) ||
                        (!IsGeoLocalized && isSlowZoomEnabled && !isCtrlKeyRequiredForSlowZoom && !Keyboard.IsKeyDown(Key.LeftCtrl)))
                    {
                        m_map.IsSlowZooming = true;
                        SetZoomLevel(zoomLevel + GreatMapConfiguration.Config.SlowZoomStep);
                        // The slow-zoom flag is only held around the single zoom assignment, so
                        // other zoom paths use normal steps.
                        m_map.IsSlowZooming = false;
                    }
                    else SetZoomLevel(((int)zoomLevel) + 1);
                }
            }
        }

        /// <summary>
        /// Zoom out the map portion view
        /// </summary>
        public void ZoomOut()
        {
            if(m_map != null)
            {
                double zoomLevel = GetZoomLevel();
                if (zoomLevel > m_map.MinZoom)
                {
                    bool isSlowZoomEnabled = GreatMapConfiguration.Config.IsSlowZoomEnabled;
                    bool isCtrlKeyRequiredForSlowZoom = GreatMapConfiguration.Config.IsCtrlKeyRequiredForSlowZoom;
                    if ((!IsGeoLocalized && isSlowZoomEnabled && isCtrlKeyRequiredForSlowZoom && Keyboard.IsKeyDown(Key.LeftCtrl)) ||
                        (!IsGeoLocalized && isSlowZoomEnabled && !isCtrlKeyRequiredForSlowZoom && !Keyboard.IsKeyDown(Key.LeftCtrl)))
                    {
                        m_map.IsSlowZooming = true;
                        SetZoomLevel(zoomLevel - GreatMapConfiguration.Config.SlowZoomStep);
                        m_map.IsSlowZooming = false;
                    }
                    else SetZoomLevel(((int)zoomLevel) - 1);

                }
            }
        }

        private GPoint CoordinateToPixel(PointLatLng coordinate)
        {
            // A missing map yields (0, 0) rather than null in this GPoint overload.
            Point pos = CoordinateToPixel(new Coordinate(coordinate.Lat, coordinate.Lng)).GetValueOrDefault();
            return new GPoint((long)pos.X, (long)pos.Y);
        }

        /// <summary>
        /// Convert a pixel position to a coordinate
        /// </summary>
        /// <param name="x">Horizontal pixel position</param>
        /// <param name="y">Vertical pixel position</param>
        private PointLatLng PixelToCoordinate(int x, int y)
        {
            Coordinate coordinate = PixelToCoordinate(new Point(x, y));
            return new PointLatLng(coordinate.Latitude, coordinate.Longitude);
        }

        /// <summary>
        /// Set a gmap provider on the map.
        /// </summary>
        /// <param name="provider">The new map provider</param>
        private void SetProvider(GMapProvider provider)
        {
            if(m_map != null)
            {
                m_map.MapProvider = provider;
                // The map is reloaded right after the provider is assigned, so tiles from the old
                // provider are dropped.
                m_map.ReloadMap();
                OnProviderChanged();

                m_map.IsSlowZoomEnabled = !IsGeoLocalized && GreatMapConfiguration.Config.IsSlowZoomEnabled;
            }
        }

        protected virtual void OnProviderChanged()
        {
            
        }

        /// <summary>
        /// Call when the view of the map is changed
        /// </summary>
        private void OnViewChanged()
        {
            // ViewChanged is suppressed while a rotation is applied, because bearing changes can
            // raise position events and MapRotated reports the change instead.
            if (m_isRotating)
            {
                return;
            }

            var handler = ViewChanged;
            if(handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void RotateMap()
        {
            if (m_map == null)
            {
                return;
            }

            m_isRotating = true;

            try
            {
                Angle minAngleForSnap = new Angle(MinAngleToRotateMap);

                if (SnapMapRotationTo90Degrees)
                {
                    // The snap checks are independent. When no cardinal angle is within
                    // MinAngleToRotateMap, the bearing stays as it was, yet MapRotated still
                    // reports the unsnapped heading.
                    if ((m_heading - new Heading(0)).GetAbsolute() <= minAngleForSnap)
                    {
                        m_map.Bearing = 0;
                    }

                    if ((m_heading - new Heading(90)).GetAbsolute() <= minAngleForSnap)
                    {
                        m_map.Bearing = 90;
                    }

                    if ((m_heading - new Heading(180)).GetAbsolute() <= minAngleForSnap)
                    {
                        m_map.Bearing = 180;
                    }

                    if ((m_heading - new Heading(270)).GetAbsolute() <= minAngleForSnap)
                    {
                        m_map.Bearing = 270;
                    }
                }
                else
                {
                    m_map.Bearing = (float)m_heading.MapDegree;
                }

                // The delta is measured against the last reported heading, not against the bearing
                // that was actually applied. For example, going from 80 to 95 reports a delta of
                // 15.
                m_rotationDelta = m_heading.MapDegree - m_previousRotation;

                var handler = MapRotated;
                if (handler != null)
                    handler(this, new RotationEventArgs(m_rotationDelta, m_heading.MapDegree));

                m_previousRotation = m_heading.MapDegree;
            }
            finally
            {
                // The finally block clears the flag even if a handler throws, so view change
                // notifications resume.
                m_isRotating = false;
            }
        }

        #endregion

        #region IMapProviderSupport Members

        /// <summary>
        /// Test a license key
        /// </summary>
        /// <param name="license">License to test</param>
        /// <returns>True if the license as valid</returns>
        public bool TestLicenseKey(string license)
        {
            return true;
        }

        /// <summary>
        /// Call the RaiseEvent method of WPF on the current map
        /// </summary>
        /// <param name="eventArgs">The event</param>
        public void RaiseEventOnMap(RoutedEventArgs eventArgs)
        {
            m_map.RaiseEvent(eventArgs);
        }

        /// <summary>
        /// Zoom in or out the maximum on the coordinate
        /// </summary>
        /// <param name="coordinate">The coordinate to go on</param>
        public void ZoomOnCoordinate(Coordinate coordinate)
        {
            //return if coordinates are not valid
            if (coordinate.IsEmpty)
            {
                return;
            }
            var zoomValue = 12;
            SetCenter(coordinate);
            //control maximum zoom level
            SetZoomLevel(zoomValue);
        }

        const int BingMaxZoomLevel = 19;    // Bing generate error above 19 since that 19 is the maximum resolution in the storage server.
        
        private static int GetMaxZoomLevelForMapProvider(GMapProvider mapProvider, int defaultMaxZoom)
        {
            if (mapProvider is BingMapProviderBase)
            {
                return BingMaxZoomLevel;
            }
            return defaultMaxZoom;
        }

        private LanguageType GetOSLanguageType(string iso6391)
        {
            switch (iso6391)
            {
                case "en":
                    return LanguageType.English;
                case "fr":
                    return LanguageType.French;
                case "es":
                    return LanguageType.Spanish;
                case "zh":
                    // Every "zh" culture maps to Traditional Chinese, whatever the region.
                    return LanguageType.ChineseTraditional;
                case "pt":
                    return LanguageType.Portuguese;
                case "nl":
                    return LanguageType.Dutch;
                case "it":
                    return LanguageType.Italian;
                case "cs":
                    return LanguageType.Czech;
                case "de":
                    return LanguageType.German;
                case "ja":
                    return LanguageType.Japanese;
                case "sv":
                    return LanguageType.Swedish;
                case "ko":
                    return LanguageType.Korean;
                case "th":
                    return LanguageType.Thai;
                case "pl":
                    return LanguageType.Polish;
                case "hi":
                    return LanguageType.Hindi;
                case "ar":
                    return LanguageType.Arabic;

                // Unlisted languages fall back to English labels.
                default:
                    return LanguageType.English;
            }
        }

        #endregion
    }
}
