using System;

namespace QualaZo.Common.Utilities.Geometry
{
    /// <summary>
    /// Serializable so that segments can be stored or copied together with the objects that hold
    /// them.
    /// </summary>
    [Serializable]
    public struct Segment2d
    {
        private Point2d _from;
        private Point2d _to;

        public Point2d From
        {
            get
            {
                return _from;
            }
            set
            {
                _from = value;
            }
        }

        public Point2d To
        {
            get
            {
                return _to;
            }
            set
            {
                _to = value;
            }
        }

        public Vector2d Vector
        {
            get
            {
                // The vector from From to To. All the length and heading members below are derived
                // from it.
                return _to - _from;
            }
        }

        public Heading Heading
        {
            get
            {
                return (_to - _from).Heading;
            }
        }

        public double Length
        {
            get
            {
                return (_to - _from).Norm;
            }
        }

        public double LengthSq
        {
            get
            {
                return (_to - _from).NormSquare;
            }
        }

        public Segment2d(Point2d pFrom, Point2d pTo)
        {
            _from = pFrom;
            _to = pTo;
        }

        public Segment2d(Point2d pFrom, Vector2d pVector)
        {
            _from = pFrom;
            _to = pFrom + pVector;
        }

        public Segment2d(Point2d pFrom, Heading pHeading, double pLength)
        {
            _from = pFrom;
            _to = pFrom + new Vector2d(pHeading, pLength);
        }

        /// <summary>
        /// Returns the point located at length * <paramref name="t"/> from this segment's
        /// origin along this segment's vector.
        /// </summary>
        /// <param name="t">Parametrizing factor.</param>
        /// <returns> Returns the point located at ratio <paramref name="t"/> along the segment.</returns>
        public Point2d GetInterpolation(double t)
        {
            return _from.GetInterpolation(_to, t);
        }

        /// <summary>
        /// Gets the point on this segment closest to <paramref name="p"/>.
        /// </summary>
        /// <param name="p">Point.</param>
        /// <returns>Point on this segment closest to <paramref name="p"/>.</returns>
        public Point2d GetClosestPoint(Point2d p)
        {
            double t;
            return GetClosestPoint(p, out t);
        }

        /// <summary>
        /// Gets the point on this segment closest to <paramref name="p"/>.
        /// </summary>
        /// <param name="p">Point.</param>
        /// <param name="t">Parametrizing factor where the point was found. If <paramref name="t"/>
        /// == 0, then the point is located at <see cref="From"/>. If <paramref name="t"/> == 1,
        /// then the point is located at <see cref="To"/>. Otherwise, the closest point was the
        /// result of an interpolation between From and To.</param>
        /// <returns>Point on this segment closest to <paramref name="p"/> where t is the parametrizing
        /// coordinate at which the point was found.</returns>
        public Point2d GetClosestPoint(Point2d p, out double t)
        {
            // t is the projection of p onto the segment, measured from From, where 0 is From and 1
            // is To.
            t = (_to - _from).GetProjectionRatio(p - _from);

            // The result is clamped to the segment's ends rather than the infinite line, so a
            // point behind From maps to From.
            if (t <= 0)
            {
                t = 0;
                return _from;
            }

            if (t >= 1)
            {
                t = 1;
                return _to;
            }

            // Here t is strictly between 0 and 1, so the point lies inside the segment.
            return GetInterpolation(t);
        }

        public double GetDistance(Point2d p)
        {
            return GetClosestPoint(p).GetDistance(p);
        }

        /// <summary>
        /// The squared distance is enough for comparing distances and avoids the square root.
        /// </summary>
        public double GetDistanceSq(Point2d p)
        {
            return GetClosestPoint(p).GetDistanceSq(p);
        }
    }
}
