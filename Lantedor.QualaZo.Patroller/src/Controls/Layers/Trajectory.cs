using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Shapes;
using Lantedor.Geolocation;
using Lantedor.Geometry;
using Lantedor.Mapping;
using Lantedor.Mapping.Interface;

namespace Lantedor.QualaZo.Patroller.Controls.Layers
{
    /// <summary>
    /// Argument class for a <see cref="Path"/> arg.
    /// </summary>
    public class PathEventArgs: EventArgs
    {
        /// <summary>
        /// Gets the path.
        /// </summary>
        /// <value>The path.</value>
        public Path Path { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PathEventArgs" /> class.
        /// </summary>
        /// <param name="path">The path.</param>
        public PathEventArgs(Path path)
        {
            Path = path;
        }
    }

    /// <summary>
    /// Argument class for a <see cref="Segment"/> arg.
    /// </summary>
    public class SegmentEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the segment.
        /// </summary>
        /// <value>The segment.</value>
        public ITrajectorySegment Segment { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SegmentEventArgs" /> class.
        /// </summary>
        /// <param name="segment">The segment.</param>
        public SegmentEventArgs(ITrajectorySegment segment)
        {
            Segment = segment;
        }
    }

    /// <summary>
    /// Argument class for a <see cref="TrajectoryEventArgs"/> arg.
    /// </summary>
    public class TrajectoryEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the waypoint.
        /// </summary>
        /// <value>The waypoint.</value>
        public Point2D Waypoint { get; private set; }

        /// <summary>
        /// Gets the previous waypoint.
        /// </summary>
        /// <value>The previous waypoint.</value>
        public Point2D PreviousWaypoint { get; private set; }

        /// <summary>
        /// Gets the segment.
        /// </summary>
        /// <value>The segment.</value>
        public ITrajectorySegment Segment { get; private set; }

        /// <summary>
        /// Gets the removed segments.
        /// </summary>
        /// <value>The removed segments.</value>
        public IList<ITrajectorySegment> RemovedSegments { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TrajectoryEventArgs" /> class.
        /// </summary>
        /// <param name="previousPoint">The previous point.</param>
        /// <param name="point">The point.</param>
        /// <param name="bearing">The bearing of the segment.</param>
        public TrajectoryEventArgs(Point2D previousPoint, Point2D point, double bearing)
        {
            Waypoint = point;
            PreviousWaypoint = previousPoint;
            RemovedSegments = new List<ITrajectorySegment>();

            Segment = new TrajectorySegment(previousPoint, point, bearing);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TrajectoryEventArgs" /> class.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <param name="segment">The segment.</param>
        /// <param name="removedSegments">The removed segments.</param>
        public TrajectoryEventArgs(Point2D point, ITrajectorySegment segment, IList<ITrajectorySegment> removedSegments)
        {
            Waypoint = point;
            RemovedSegments = removedSegments;

            if (segment != null)
            {
                Segment = segment;
                PreviousWaypoint = segment.Start;
            }
        }
    }

    /// <summary>
    /// Object used to handle a Trajectory in Patroller 
    /// </summary>
    public class Trajectory : DependencyObject
    {
        #region Dependency Properties

        /// <summary>
        /// Dependency property identifying the count of segments.
        /// </summary>
        public static readonly DependencyProperty SegmentsCountProperty =
            DependencyProperty.Register("SegmentsCount", typeof(int), typeof(Trajectory));

        #endregion
        #region Fields

        private readonly List<ITrajectorySegment> m_segments = new List<ITrajectorySegment>();
        private DateTime m_previousPositionTime = DateTime.MinValue;
        private Point2D m_previousPoint = Point2D.Empty;
        private Point2D m_previousWaypoint = Point2D.Empty;
        private int m_maximumSegmentsCount;

        /// <summary>
        /// Represents bearing of the previous segment point
        /// </summary>
        private double m_previousBearing;

        /// <summary>
        /// Counts the position updates since the last waypoint
        /// </summary>
        private int m_positionUpdatesCount;

        /// <summary>
        ///  Accumulates the distance from the last stored position
        /// </summary>
        private double m_accumulatedDistance;
        #endregion Fields
        #region Properties
        /// <summary>
        /// Gets the max count of the segment that the trajectory has.
        /// </summary>
        public int MaximumSegmentsCount
        {
            get { return m_maximumSegmentsCount; }
            set
            {
                // Zero or negative means no limit. Lowering the limit drops the oldest segments;
                // e.g. 12 segments with a new limit of 10 removes the first 2. SegmentsCount is
                // refreshed to match.
                m_maximumSegmentsCount = value < 1 ? 0 : value;
                if (m_maximumSegmentsCount > 0)
                {
                    var removeRange = m_segments.Count - m_maximumSegmentsCount;
                    if (removeRange > 0)
                    {
                        m_segments.RemoveRange(0, removeRange);
                        SegmentsCount = m_segments.Count;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the number of segments that the trajectory has.
        /// </summary>
        public int SegmentsCount
        {
            get { return (int)GetValue(SegmentsCountProperty); }
            internal set { SetValue(SegmentsCountProperty, value); }
        }

        public double BearingThreshold { get; set; }

        public double DistanceThreshold { get; set; }

        public int PositionsThreshold { get; set; }

        public IEnumerable<ITrajectorySegment> Segments
        {
            get { return m_segments; }
        }

        #endregion
        #region Events
        /// <summary>
        /// Occurs when new path created.
        /// </summary>
        public event EventHandler<PathEventArgs> PathReached;

        /// <summary>
        /// Occurs when new segment created.
        /// </summary>
        public event EventHandler<SegmentEventArgs> SegmentAdded;

        /// <summary>
        /// Occurs when an existing segment is modified.
        /// </summary>
        public event EventHandler<SegmentEventArgs> SegmentModified;

        /// <summary>
        /// Occurs when waypoint reached.
        /// </summary>
        public event EventHandler<TrajectoryEventArgs> WaypointReached;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Trajectory" /> class.
        /// </summary>
        public Trajectory()
            : this(10, 6)
        {
        }

        /// <summary>
        /// A gap of at least five minutes between positions starts a new run instead of drawing a
        /// segment across the gap.
        /// </summary>
        private static readonly TimeSpan MaxDelayForNewSubset = TimeSpan.FromMinutes(5);

        /// <summary>
        /// Initializes a new instance of the <see cref="Trajectory" /> class.
        /// </summary>
        /// <param name="distanceThreshold">The distance threshold for waypoints.</param>
        /// <param name="bearingThreshold">The bearing threshold for waypoints.</param>
        public Trajectory(double distanceThreshold, double bearingThreshold)
        {
            SegmentsCount = 0;
            PositionsThreshold = 10;
            BearingThreshold = bearingThreshold;
            DistanceThreshold = distanceThreshold;
        }

        #endregion
        #region Public Methods
        /// <summary>
        /// Clears trajectory segments and forget all positions.
        /// </summary>
        public void Clear()
        {
            // The accumulated distance is reset here, so it does not carry over to the first
            // positions after clearing. SegmentsCount is also reset.
            m_accumulatedDistance = 0.0;
            m_previousBearing = 0.0;
            m_positionUpdatesCount = 0;
            m_previousPoint = Point2D.Empty;
            m_previousWaypoint = Point2D.Empty;
            m_previousPositionTime = DateTime.MinValue;
            m_segments.Clear();
            SegmentsCount = 0;
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Tries to add next Point in the trajectory based on the position. Waypoints will be added if position updates count reached threshold or if
        /// the heading of the car changed enough.
        /// </summary>
        /// <param name="position">Position to evaluate</param>
        /// <returns>true if a waypoint was added; otherwise false</returns>
        public bool TryAddPoint(Position position)
        {
            bool addedSegment = false;

            if (IsNextWaypointReached(position))
            {
                if (!m_previousPoint.IsEmpty)
                {
                    // With at most one segment there is nothing to merge with, so a segment is
                    // always added.
                    if (m_segments.Count <= 1)
                    {
                        AddOrModifySegment(new TrajectorySegment(m_previousPoint, position.Location, m_previousBearing));
                    }
                    else
                    {                        
                        // If the previous position is too far from when the latest waypoint was reached, we should just chose the latest one as the starting point
                        if (position.Timestamp.Subtract(m_previousPositionTime).TotalSeconds >= MaxDelayForNewSubset.TotalSeconds)
                        {
                            // Restarts from this position without adding a segment, so the gap
                            // stays undrawn.
                            m_previousPositionTime = position.Timestamp;
                            m_previousPoint = position.Location;

                            return false;
                        }

                        // While PositionsThreshold is positive this is always true, so the
                        // extend-last-segment branch is only reachable when it is zero or
                        // negative.
                        if (Math.Abs(m_segments[m_segments.Count - 1].Bearing - m_previousBearing) > BearingThreshold || PositionsThreshold > 0)
                        {
                            AddOrModifySegment(new TrajectorySegment(m_previousPoint, position.Location, m_previousBearing));
                        }
                        else
                        {
                            // Extends the last segment instead of adding one when the bearing
                            // barely changed.
                            m_segments[m_segments.Count - 1].End = position.Location;

                            //Call SegmentModified event
                            if (SegmentModified != null)
                            {
                                SegmentModified(this, new SegmentEventArgs(m_segments[m_segments.Count - 1]));
                            }
                        }
                    }
                }

                m_previousPoint = position.Location;
                addedSegment = true;
            }

            //Although we may not have enough accumulated distance to actually reach a waypoint,
            //we want to continue the geometry from its actual, accurate start point
            m_previousWaypoint = position.Location;
            m_previousPositionTime = position.Timestamp;

            return addedSegment;
        }

        /// <summary>
        /// Adds a segment to the path. If m_segments contains a segment equal to the new segment, the old segment is darkened.
        /// </summary>
        /// <param name="segment">Segment to add</param>
        private void AddOrModifySegment(ITrajectorySegment segment)
        {
            // A segment equal to an existing one means the route is being driven again; the old
            // one is darkened before the new one is added. Darkening only happens when someone
            // listens to SegmentModified.
            ITrajectorySegment modified = GetOverlappingSegment(segment);
            if (modified != null && SegmentModified != null)
            {
                modified.Darken();
                SegmentModified(this, new SegmentEventArgs(modified));
            }
            
            m_segments.Add(segment);

            // Keeps at most MaximumSegmentsCount by dropping the oldest; since one is added at a
            // time, removing one is enough.
            if (MaximumSegmentsCount > 0 && m_segments.Count > MaximumSegmentsCount)
            {
                m_segments.RemoveAt(0);
            }
            
            SegmentsCount = m_segments.Count;

            if (SegmentAdded != null)
                SegmentAdded(this, new SegmentEventArgs(segment));

            if (WaypointReached != null)
                WaypointReached(this, new TrajectoryEventArgs(segment.Start, segment.End, m_previousBearing));
        }

        /// <summary>
        /// Gets overlapping segment.
        /// </summary>
        /// <param name="segment">The segment.</param>
        /// <returns>Returns overlapping segment or null if there isn't any.</returns>
        private ITrajectorySegment GetOverlappingSegment(ITrajectorySegment segment)
        {
            return m_segments.FirstOrDefault(seg => seg.Equals(segment));
        }

        /// <summary>
        /// Determines whether trajectory should update the path for the specified position.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <returns>
        /// <c>true</c> if this trajectory should update the path for position; otherwise, <c>false</c>.
        /// </returns>
        private bool IsNextWaypointReached(Position position)
        {
            // Position must not be empty to compute distance; an empty one is no waypoint
            if (position.Location.IsEmpty)
                return false;

            double currentBearing = position.Heading.MapDegree;

            // Heading changed by at least the bearing threshold
            if (Math.Abs(m_previousBearing - currentBearing) >= BearingThreshold)
            {
                m_previousBearing = position.Heading.MapDegree;
                m_accumulatedDistance = 0.0;
                m_positionUpdatesCount = 0;
                return true;
            }
            
            // With PositionsThreshold at zero or below the counter stays at zero, and zero is
            // already at or above the threshold, so every position becomes a waypoint.
            if (PositionsThreshold > 0)
                ++m_positionUpdatesCount;

            if (m_positionUpdatesCount >= PositionsThreshold)
            {
                m_previousBearing = currentBearing;
                m_accumulatedDistance = 0.0;
                m_positionUpdatesCount = 0;
                return true;
            }

            // Distance accumulates over consecutive positions; e.g. with a threshold of 10, moves
            // of 4, 4 and 3 reach a waypoint on the third position (11 > 10).
            m_accumulatedDistance += MapControl.GetDistance(m_previousWaypoint, position.Location);

            if (m_accumulatedDistance > DistanceThreshold)
            {
                m_previousBearing = currentBearing;
                m_accumulatedDistance = 0.0;
                m_positionUpdatesCount = 0;
                return true;
            }

            return false;
        }

        #endregion
    }
}
