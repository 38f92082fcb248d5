using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Lantedor.Geolocation;
using Lantedor.Geometry;
using Lantedor.Mapping.Controls;
using Lantedor.Mapping.Interface;
using Lantedor.Mapping.Interface.Layers;
using Lantedor.Windows.Data;

namespace Lantedor.QualaZo.Patroller.Controls.Layers
{
    /// <summary>
    /// Represents the layer containing the vehicle.
    /// </summary>
    public partial class VehicleLayer : IVehicleLayer
    {
        /// <summary>
        /// Identifies the <see cref="Bearing"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty BearingProperty
            = DependencyProperty.Register("Bearing", typeof(Heading), typeof(VehicleLayer),
                                            new PropertyMetadata(new Heading(0), OnPropertyBearingChanged));

        /// <summary>
        /// Identifies the <see cref="AnimatePosition"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty AnimatePositionProperty
            = DependencyProperty.Register("AnimatePosition", typeof(bool), typeof(VehicleLayer),
                                            new PropertyMetadata(false));

        /// <summary>
        /// Identifies the <see cref="AnimateBearing"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty AnimateBearingProperty
            = DependencyProperty.Register("AnimateBearing", typeof(bool), typeof(VehicleLayer),
                                            new PropertyMetadata(false));

        /// <summary>
        /// Identifies the <see cref="IsPositioning"/> dependency property.
        /// </summary>
        private static readonly DependencyPropertyKey IsPositioningPropertyKey
            = DependencyProperty.RegisterReadOnly("IsPositioning", typeof(bool), typeof(VehicleLayer),
                                                    new PropertyMetadata(false, OnIsPositioningPropertyChanged));

        /// <summary>
        /// Identifies the <see cref="Position"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PositionProperty
            = DependencyProperty.Register("Position", typeof(Coordinate), typeof(VehicleLayer),
                                            new PropertyMetadata(Coordinate.Empty, OnPropertyPositionChanged));

        /// <summary>
        /// Target margin of the vehicle grid, kept so the position animation's Completed handler
        /// can pin the final value once the storyboard, with FillBehavior.Stop, releases the
        /// animated margin.
        /// </summary>
        private Thickness m_newPosition;
        /// <summary>
        /// Target rotation in map degrees, kept so the bearing animation's Completed handler can
        /// set the base angle after the storyboard stops holding its value.
        /// </summary>
        private double m_newBearing;
        private readonly HeadingArrow m_arrow;
        /// <summary>
        /// Starts empty, so the first position update is not skipped by the visibility test in
        /// OnPositionChanged even while the layer is not visible.
        /// </summary>
        private Coordinate m_previousPosition = Coordinate.Empty;
        
        private static void OnIsPositioningPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is VehicleLayer layer ) layer.OnIsPositioningChanged();
        }

        private static void OnPropertyPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Animation is chosen from the current AnimatePosition value, so a change made
            // programmatically follows that flag, while view changes never animate.
            if (d is VehicleLayer layer) layer.OnPositionChanged(layer.AnimatePosition);
        }

        private static void OnPropertyBearingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is VehicleLayer layer ) layer.OnBearingChanged(layer.AnimateBearing);
        }
        
        private void OnMapEngineViewChanged(object sender, EventArgs e)
        {
            // Pan and zoom move the pixel location of the same coordinate, so the marker is placed
            // again at once without animation to stay with the map.
            OnPositionChanged(false);
        }

        #region Inner Classes
        /// <summary>
        /// Specifies the ends of an Arrow.
        /// </summary>
        [Flags]
        public enum ArrowEnds
        {
            /// <summary>
            /// No Ends.
            /// </summary>
            None = 0x0,
            /// <summary>
            /// End at start of path.
            /// </summary>
            Start = 0x1,
            /// <summary>
            /// End at end of path.
            /// </summary>
            End = 0x2,
            /// <summary>
            /// Ends at both ends of path.
            /// </summary>
            Both = Start|End
        };

        /// <summary>
        /// Abstract class for lines that end in arrowheads.
        /// </summary>
        public abstract class ArrowLineBase : System.Windows.Shapes.Shape
        {
            /// <summary>
            /// Identifies the <see cref="ArrowAngle"/> dependency property.
            /// </summary>
            public static readonly DependencyProperty ArrowAngleProperty =
                DependencyProperty.Register("ArrowAngle", typeof(double), typeof(ArrowLineBase),
                                            new FrameworkPropertyMetadata(45.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

            /// <summary>
            /// Identifies the <see cref="ArrowEnds"/> dependency property.
            /// </summary>
            public static readonly DependencyProperty ArrowEndsProperty =
                DependencyProperty.Register("ArrowEnds", typeof(ArrowEnds), typeof(ArrowLineBase),
                                            new FrameworkPropertyMetadata(ArrowEnds.End, FrameworkPropertyMetadataOptions.AffectsMeasure));

            /// <summary>
            /// Identifies the <see cref="ArrowLength"/> dependency property.
            /// </summary>
            public static readonly DependencyProperty ArrowLengthProperty =
                DependencyProperty.Register("ArrowLength", typeof(double), typeof(ArrowLineBase),
                                            new FrameworkPropertyMetadata(12.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

            /// <summary>
            /// Identifies the <see cref="IsArrowClosed"/> dependency property.
            /// </summary>
            public static readonly DependencyProperty IsArrowClosedProperty =
                DependencyProperty.Register("IsArrowClosed", typeof(bool), typeof(ArrowLineBase),
                                            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsMeasure));

            /// <summary>
            /// The <see cref="PathFigure"/> of the line.
            /// </summary>
            protected PathFigure pathfigLine;
            /// <summary>
            /// The <see cref="PathGeometry"/> of the geometry.
            /// </summary>
            protected PathGeometry pathgeo;
            /// <summary>
            /// The <see cref="PolyLineSegment"/> of the line segment.
            /// </summary>
            protected PolyLineSegment polysegLine;
            private PathFigure pathfigHead1;
            private PathFigure pathfigHead2;
            private PolyLineSegment polysegHead1;
            private PolyLineSegment polysegHead2;

            /// <summary>
            /// Gets or sets the angle in degrees of each part of the arrowhead relative to the axis of the line.
            /// </summary>
            public double ArrowAngle
            {
                set { SetValue(ArrowAngleProperty, value); }
                get { return (double)GetValue(ArrowAngleProperty); }
            }

            /// <summary>
            /// Gets or sets whether the arrowhead is on the start, end, or both points of a line.
            /// </summary>
            public ArrowEnds ArrowEnds
            {
                set { SetValue(ArrowEndsProperty, value); }
                get { return (ArrowEnds)GetValue(ArrowEndsProperty); }
            }

            /// <summary>
            /// Gets or sets the length in pixels of each part of the arrowhead.
            /// </summary>
            public double ArrowLength
            {
                set { SetValue(ArrowLengthProperty, value); }
                get { return (double)GetValue(ArrowLengthProperty); }
            }

            /// <summary>
            /// Gets or sets whether arrowhead has a third segment connecting the
            /// two parts that are angled from the line.
            /// </summary>
            public bool IsArrowClosed
            {
                set { SetValue(IsArrowClosedProperty, value); }
                get { return (bool)GetValue(IsArrowClosedProperty); }
            }

            /// <summary>
            /// Returns a Geometry that contains the line capped with arrowhead(s).
            /// </summary>
            protected override System.Windows.Media.Geometry DefiningGeometry
            {
                get
                {
                    // Relies on the derived class having cleared pathgeo.Figures and added the
                    // line figure first, since arrowheads are appended to whatever figures already
                    // exist.
                    int pointCount = polysegLine.Points.Count;
                    if (pointCount > 0)
                    {
                        if ((ArrowEnds & ArrowEnds.Start) == ArrowEnds.Start)
                        {
                            Point ptStart = pathfigLine.StartPoint;
                            Point ptEnd = polysegLine.Points[0];
                            // Points are passed end first, so the head forms at the start point
                            // and opens back along the first segment.
                            pathgeo.Figures.Add(CalculateArrow(pathfigHead1, ptEnd, ptStart));
                        }
                        if ((ArrowEnds & ArrowEnds.End) == ArrowEnds.End)
                        {
                            // With only one point in the polyline, the segment that ends at the
                            // last point begins at the figure's start point, not at a previous
                            // polyline point.
                            Point ptStart = pointCount == 1 ? pathfigLine.StartPoint : polysegLine.Points[pointCount - 2];
                            Point ptEnd = polysegLine.Points[pointCount - 1];
                            pathgeo.Figures.Add(CalculateArrow(pathfigHead2, ptStart, ptEnd));
                        }
                    }
                    return pathgeo;
                }
            }

            /// <summary>
            /// Constructor.
            /// </summary>
            public ArrowLineBase()
            {
                // Create the multi-segment geometry for the line.
                pathgeo = new PathGeometry();

                // Create the main line.
                pathfigLine = new PathFigure();
                polysegLine = new PolyLineSegment();
                pathfigLine.Segments.Add(polysegLine);

                // Create the arrowhead almost completely by hand-calculating the PolyLineSegment!
                pathfigHead1 = new PathFigure();
                polysegHead1 = new PolyLineSegment();
                pathfigHead1.Segments.Add(polysegHead1);

                pathfigHead2 = new PathFigure();
                polysegHead2 = new PolyLineSegment();
                pathfigHead2.Segments.Add(polysegHead2);
            }

            // Calculate the arrowhead PathFigure given the two endpoints.
            PathFigure CalculateArrow(PathFigure pathfig, Point pt1, Point pt2)
            {
                // offset is the displacement in the line in the desired new direction
                System.Windows.Media.Matrix mat = new System.Windows.Media.Matrix();
                // Vector from the tip back along the line, so both head strokes open away from the
                // tip. When the two points coincide its length is zero and Normalize leaves NaN
                // components.
                Vector offset = pt1 - pt2;
                offset.Normalize();
                offset *= ArrowLength;

                // offsetSeg is the third (middle) point for the triple-segment polyline 
                PolyLineSegment offsetSeg = pathfig.Segments[0] as PolyLineSegment;
                offsetSeg.Points.Clear();

                // Perform the calculations
                mat.Rotate(ArrowAngle / 2);
                pathfig.StartPoint = pt2 + offset * mat;
                offsetSeg.Points.Add(pt2);

                // Rotations on a Matrix add up, so this leaves a net of -ArrowAngle/2 and does not
                // undo the first turn.
                mat.Rotate(-ArrowAngle);
                offsetSeg.Points.Add(pt2 + offset * mat);
                // When closed, the figure joins the two outer stroke ends and gives a triangle
                // head.
                pathfig.IsClosed = IsArrowClosed;

                return pathfig;
            }
        }

        /// <summary>
        /// Draws a line with Arrows.
        /// </summary>
        public class ArrowLine : ArrowLineBase
        {
            /// <summary>
            /// Identifies the <see cref="X1"/> dependency property.
            /// </summary>
            public static readonly DependencyProperty X1Property =
                DependencyProperty.Register("X1", typeof(double), typeof(ArrowLine),
                                            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

            /// <summary>
            /// Identifies the <see cref="X2"/> dependency property.
            /// </summary>
            public static readonly DependencyProperty X2Property =
                DependencyProperty.Register("X2", typeof(double), typeof(ArrowLine),
                                            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

            /// <summary>
            /// Identifies the <see cref="Y1"/> dependency property.
            /// </summary>
            public static readonly DependencyProperty Y1Property =
                DependencyProperty.Register("Y1", typeof(double), typeof(ArrowLine),
                                            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

            /// <summary>
            /// Identifies the <see cref="Y2"/> dependency property.
            /// </summary>
            public static readonly DependencyProperty Y2Property =
                DependencyProperty.Register("Y2", typeof(double), typeof(ArrowLine),
                                            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

            /// <summary>
            /// Gets or sets the X-coordinate of the Line's first endpoint.
            /// </summary>
            public double X1
            {
                set { SetValue(X1Property, value); }
                get { return (double)GetValue(X1Property); }
            }
           
            /// <summary>
            /// Gets or sets the X-coordinate of the Line's second endpoint.
            /// </summary>
            public double X2
            {
                set { SetValue(X2Property, value); }
                get { return (double)GetValue(X2Property); }
            }

            /// <summary>
            /// Gets or sets the Y-coordinate of the Line's first endpoint.
            /// </summary>
            public double Y1
            {
                set { SetValue(Y1Property, value); }
                get { return (double)GetValue(Y1Property); }
            }

            /// <summary>
            /// Gets or sets the Y-coordinate of the Line's second endpoint.
            /// </summary>
            public double Y2
            {
                set { SetValue(Y2Property, value); }
                get { return (double)GetValue(Y2Property); }
            }

            /// <summary>
            /// Returns a Geometry that contains the line capped with arrowhead(s).
            /// </summary>
            protected override System.Windows.Media.Geometry DefiningGeometry
            {
                get
                {
                    // Clearing must come first: the base getter appends arrowhead figures on every
                    // call, so without this they would build up with each measure.
                    pathgeo.Figures.Clear();
                    pathfigLine.StartPoint = new Point(X1, Y1);
                    polysegLine.Points.Clear();
                    polysegLine.Points.Add(new Point(X2, Y2));
                    pathgeo.Figures.Add(pathfigLine);

                    return base.DefiningGeometry;
                }
            }
        }

        private sealed class HeadingArrow : ArrowLine
        {
            /// <summary>
            /// The end.
            /// </summary>
            public Point End
            {
                get { return new Point(X2, Y2); }
            }

            /// <summary>
            /// The start.
            /// </summary>
            public Point Start
            {
                get { return new Point(X1, Y1); }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="HeadingArrow"/> class.
            /// </summary>
            internal HeadingArrow()
            {
                Init();
            }

            /// <summary>
            /// Both ends begin on the press point, giving a zero-length arrow. Its heading is set
            /// only by where the mouse is when the button is released.
            /// </summary>
            internal void Activate(Point p)
            {
                X1 = p.X;
                X2 = X1;
                Y1 = p.Y;
                Y2 = Y1;
                Show();
            }

            internal void Deactivate()
            {
                Hide();
            }

            internal void Update(Point p)
            {
                X2 = p.X;
                Y2 = p.Y;
            }

            private void Hide()
            {
                Visibility = Visibility.Collapsed;
            }

            private void Init()
            {
                Stroke = Brushes.Red;
                StrokeThickness = 3;
                X1 = 0;
                Y1 = 0;
                X2 = 0;
                Y2 = 0;
                // The arrow stays hidden until a press in positioning mode calls Activate.
                Hide();
            }

            private void Show()
            {
                Visibility = Visibility.Visible;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the bearing of the vehicle.
        /// </summary>
        public Heading Bearing
        {
            get { return (Heading)GetValue(BearingProperty); }
            set { SetValue(BearingProperty, value); }
        }

        /// <summary>
        /// When true, the vehicle position is animated.
        /// </summary>
        public bool AnimatePosition
        {
            get { return (bool)GetValue(AnimatePositionProperty); }
            set { SetValue(AnimatePositionProperty, value); }
        }

        /// <summary>
        /// When true , the vehicle bearing is animated.
        /// </summary>
        public bool AnimateBearing
        {
            get { return (bool)GetValue(AnimateBearingProperty); }
            set { SetValue(AnimateBearingProperty, value); }
        }

        /// <summary>
        /// Gets a value indicating whether the layer is currently being positioned.
        /// </summary>
        public bool IsPositioning
        {
            get { return (bool)GetValue(IsPositioningPropertyKey.DependencyProperty); }
            private set { SetValue(IsPositioningPropertyKey, value); }
        }

        /// <summary>
        /// Gets or sets the position of the vehicle.
        /// </summary>
        public Coordinate Position
        {
            get { return (Coordinate)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }
        #endregion

        #region Events

        /// <summary>
        /// Occurs when the bearing is changed.
        /// </summary>
        public event EventHandler BearingChanged;

        /// <summary>
        /// Occurs when the <see cref="IsPositioning"/> property is changed.
        /// </summary>
        public event EventHandler IsPositioningChanged;

        /// <summary>
        /// Occurs when the position is changed.
        /// </summary>
        public event EventHandler PositionChanged;
        #endregion

        #region Create/Destroy

        /// <summary>
        /// Initializes a new instance of the <see cref="VehicleLayer"/> class.
        /// </summary>
        public VehicleLayer()
        {
            InitializeComponent();

            m_arrow = new HeadingArrow();
            // The arrow is a child of this layer, so its X/Y values are in the same pixel space
            // that e.GetPosition(this) returns and that PixelToCoordinate receives.
            Children.Add(m_arrow);

            FlowDirection = FlowDirection.LeftToRight;
            VisibilityMode = Lantedor.Mapping.Interface.Layers.LayerVisibilityMode.Visible;
            IsDisplayable = true;
            IsPrintable = false;
            // The layer takes no mouse input until positioning mode turns hit testing on, so it
            // does not block map interaction.
            IsHitTestVisible = false;
            Name = "Vehicle";
            Title = "Vehicle";
            Priority = 20000;
        }

        /// <summary>
        /// Releases the unmanaged resources and optionally release the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Detaches from ViewChanged before the base dispose, so the engine does not keep a
            // reference to this layer.
            UnsubscribeMapEngine();
            base.Dispose(disposing);
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Clears the layer.
        /// </summary>
        public override void Clear()
        {
        }

        /// <summary>
        /// Updates the vehicle position.
        /// </summary>
        public void ForcePositionUpdate()
        {
            OnPositionChanged(false);
        }

        /// <summary>
        /// Initializes the layer children collection.
        /// </summary>
        /// <param name="mapEngine">The map engine.</param>
        public override void Initialize(IMapEngine mapEngine)
        {
            // Unsubscribes from any earlier engine first, so calling Initialize again neither
            // leaves a handler on the old engine nor adds a second one on the same engine.
            UnsubscribeMapEngine();
            base.Initialize(mapEngine);
            SubscribeMapEngine();
        }

        /// <summary>
        /// Puts the layer in positioning mode, where the user can drag &amp; drop position changes.
        /// </summary>
        public void SelectPosition()
        {
            IsPositioning = true;
        }

        private void SubscribeMapEngine()
        {
            if (MapEngine != null)
            {
                MapEngine.ViewChanged += OnMapEngineViewChanged;
            }
        }

        private void UnsubscribeMapEngine()
        {
            if (MapEngine != null)
            {
                MapEngine.ViewChanged -= OnMapEngineViewChanged;
            }
        }

        #endregion

        #region Private methods

        private void OnIsPositioningChanged()
        {
            if (IsPositioning)
            {
                // A transparent background, unlike null, makes the whole layer hit-testable, so a
                // press anywhere on the map starts the drag.
                Background = Brushes.Transparent;
                IsHitTestVisible = true;
            }
            else
            {
                Background = null;
                IsHitTestVisible = false;
            }

            if (IsPositioningChanged != null)
            {
                IsPositioningChanged(this, EventArgs.Empty);
            }
        }

        private void OnPositionChanged(bool useAnimation)
        {
            // Returns with no effect while there is no engine or position, or before layout has
            // run. A hidden layer stays hidden once a position has been shown, but the first valid
            // position always goes through.
            if ((MapEngine == null) || Position.IsEmpty || (ActualHeight == 0) ||
                ((Visibility != Visibility.Visible) && (m_previousPosition != Coordinate.Empty)))
            {
                return;
            }
            Visibility = Visibility.Visible;

            Point? newPosition = MapEngine.CoordinateToPixel(Position);
            // When the previous position is empty its pixel value can be null, which is allowed
            // so that the first position is still placed.
            Point? oldPosition = MapEngine.CoordinateToPixel(m_previousPosition);

            if (!newPosition.HasValue || (!oldPosition.HasValue && !m_previousPosition.IsEmpty))
            {
                return;
            }

            // Centres the vehicle grid on the pixel. For example a 40x40 grid at pixel (200,150)
            // gets a margin of left 180, top 130.
            double left = newPosition.Value.X - m_gridVehicle.ActualWidth / 2;
            double top = newPosition.Value.Y - m_gridVehicle.ActualHeight / 2;

            // A NaN left or top becomes 0, because a Thickness with NaN is not a valid Margin.
            m_newPosition = new Thickness(double.IsNaN(left) ? 0 : left, double.IsNaN(top) ? 0 : top, 0, 0);

            if (useAnimation)
            {
                ThicknessAnimation animation = new ThicknessAnimation();

                animation.To = m_newPosition;
                animation.Duration = new Duration(TimeSpan.FromMilliseconds(400));
                Timeline.SetDesiredFrameRate(animation, FrameRateHelper.DesiredFrameRate);

                Storyboard.SetTarget(animation, m_gridVehicle);
                Storyboard.SetTargetProperty(animation, new PropertyPath(MarginProperty));

                Storyboard story = new Storyboard();
                // With Stop, the margin falls back to its base value when the storyboard ends, so
                // the Completed handler must write m_newPosition. Otherwise the vehicle would jump
                // back.
                story.FillBehavior = FillBehavior.Stop;
                story.Completed += OnPositionAnimationCompleted;
                story.Children.Add(animation);

                story.Begin();
            }
            else
            {
                m_gridVehicle.Margin = m_newPosition;
                ValidateSonarPing();
            }

            // Updated right away, even while an animation is still running, so the next call
            // measures from the target and not from the drawn position.
            m_previousPosition = Position;

            if (PositionChanged != null)
            {
                PositionChanged(this, EventArgs.Empty);
            }
        }

        private void OnPositionAnimationCompleted(object sender, EventArgs e)
        {
            m_gridVehicle.Margin = m_newPosition;
            ValidateSonarPing();
        }

        
        private void OnBearingChanged(bool useAnimation)
        {
            double angleOld = m_rotation.Angle;
            m_newBearing = Bearing.MapDegree;

            #region Animation

            if (useAnimation)
            {
                double angleNew = m_newBearing;
                // Picks the shorter direction of turn. For example, going from 350 to 10 gives a
                // delta of -340, so the animation goes to 370, a 20-degree turn rather than 340.
                double delta = m_newBearing - angleOld;

                if (delta > 180)
                {
                    angleNew = m_newBearing - 360;
                }
                else if (delta < -180)
                {
                    angleNew = m_newBearing + 360;
                }

                DoubleAnimation animation = new DoubleAnimation();
                animation.To = angleNew;
                animation.Duration = new Duration(TimeSpan.FromMilliseconds(250));
                Timeline.SetDesiredFrameRate(animation, FrameRateHelper.DesiredFrameRate);

                Storyboard.SetTarget(animation, m_gridVehicle);
                Storyboard.SetTargetProperty(animation,
                    new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(RotateTransform.Angle)"));

                Storyboard story = new Storyboard();
                story.FillBehavior = FillBehavior.Stop;
                story.Completed += OnBearingAnimationCompleted;
                story.Children.Add(animation);

                story.Begin();
            }
            else
            #endregion
            {
                m_rotation.Angle = m_newBearing;
            }

            if (BearingChanged != null)
            {
                BearingChanged(this, EventArgs.Empty);
            }
        }
        
        private void OnBearingAnimationCompleted(object sender, EventArgs e)
        {
            // Puts the angle back into the 0–360 range, since the animation may have ended outside
            // it, for example at 370.
            m_rotation.Angle = m_newBearing;
        }

        private void ValidateSonarPing()
        {
        }
        #endregion

        #region Mouse events
        /// <summary>
        /// Handles the <see cref="E:System.Windows.UIElement.MouseLeftButtonDown"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            m_arrow.Activate(e.GetPosition(this));
            CaptureMouse();
            e.Handled = true;
        }

        /// <summary>
        /// Handles the <see cref="E:System.Windows.UIElement.MouseLeftButtonUp"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            Point p1 = m_arrow.Start;
            Point p2 = m_arrow.End;
            // Atan2 of screen dX and dY. Screen Y grows downward, so the sign is flipped to get a
            // counter-clockwise angle. For a drag straight right the angle is 0, and for a drag
            // straight up it is 90.
            Angle angle = new Angle(Math.Atan2(p2.Y - p1.Y, p2.X - p1.X), AngleUnit.Radian);
            double bearing = -angle.Degree;
            // The press point, not the release point, becomes the new vehicle position. The
            // release point only sets the heading.
            Coordinate newPosition = MapEngine.PixelToCoordinate(p1);

            // Once the mouse button is released, the position is changed.
            Position = newPosition;
            Bearing = new Heading(bearing);

            IsPositioning = false;
            m_arrow.Deactivate();
            // Releasing capture after the layer leaves positioning mode ends the drag, and later
            // moves then go back to the map.
            ReleaseMouseCapture();
            e.Handled = true;
        }

        /// <summary>
        /// Handles the <see cref="E:System.Windows.UIElement.MouseMove"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Moves only the arrow's end point. The captured mouse keeps moves coming even when
            // the pointer is outside the layer.
            m_arrow.Update(e.GetPosition(this));
            e.Handled = true;
        }
        #endregion
    }
}
