using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using Lantedor.QualaZo.Common.Geometry;
using Lantedor.Geometry;

namespace Lantedor.QualaZo.Common.Math
{
    /// <summary>
    /// This class performs linear least square fitting of 2D points.
    /// </summary>
    [Serializable]
    public class LeastSquareFit
    {
        /// <summary>
        /// This class defines 2 points and associated data, in the least square fit.
        /// </summary>
        [Serializable]
        private class LsPoint
        {
            public bool Enabled { get; set; }

            public double ErrorSq { get; set; }

            public Point2D P { get; private set; }

            public Point2D Q { get; private set; }

            public Point2D TestPoint { get; set; }

            public double Weight { get; private set; }

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="p">The first point.</param>
            /// <param name="q">The second point.</param>
            /// <param name="pWeight">The weight of each point.</param>
            public LsPoint( Point2D p, Point2D q, double pWeight )
            {
                P = p;
                Q = q;
                Weight = pWeight;
                Enabled = true;
            }
        }

        private double m_a;
        private double m_b;
        private double m_c;
        private double m_d;
        private double m_e;
        private double m_f;
        private double m_g;
        private LinearTransform2D m_transform;
        private double m_denominator;
        private double m_errorAverage;
        private double m_maxError;
        private int m_maxErrorIndex;
        private int m_maxRejections; // maximum number of points to reject.
        private double m_minRejectDistance; // minimum distance to reject a point.
        private int m_numEnabledPoints; // number of enabled points.
        private double m_spreadAverage;
        private readonly ArrayList m_points = new ArrayList();
        /// <summary>
        /// Constructor
        /// </summary>
        public LeastSquareFit()
        {
            TotalWeight = 0;
        }
        /// <summary>
        /// Correlation of the least square fit.(0.0 is not correlated - 1.0 correlation)
        /// </summary>
        public double Correlation
        {
            get
            {
                ComputeLeastSquareFit();
                return GetCorrelation();
            }
        }

        /// <summary>
        /// Gets the number of points currently in the fitting procedure.
        /// </summary>
        public int Count
        {
            get
            {
                return m_points == null ? 0 : m_points.Count;
            }
        }
        /// <summary>
        /// Gets the average error.
        /// </summary>
        public double ErrorAverage
        {
            get
            {
                ComputeLeastSquareFit();
                return m_errorAverage;
            }
        }

        /// <summary>
        /// Gets the maximum error.
        /// </summary>
        public double MaxError
        {
            get
            {
                ComputeLeastSquareFit();
                return m_maxError;
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of rejections that may be required.
        /// </summary>
        public int MaxRejections
        {
            get
            {
                return m_maxRejections;
            }
            set
            {
                m_maxRejections = value;
                // Changing the rejection rules forces a refit on the next query.
                m_transform = null;
            }
        }

        /// <summary>
        /// Gets or sets the minimum reject distance.
        /// </summary>
        public double MinRejectDistance
        {
            get
            {
                return m_minRejectDistance;
            }
            set
            {
                m_minRejectDistance = value;
                // Changing the rejection rules forces a refit on the next query.
                m_transform = null;
            }
        }
        /// <summary>
        /// Get the average distance between sets of points.
        /// </summary>
        public double SpreadAverage
        {
            get
            {
                ComputeLeastSquareFit();
                return m_spreadAverage;
            }
        }

        /// <summary>
        /// Gets the total weight of the fit points.
        /// </summary>
        public double TotalWeight { get; private set; }

        /// <summary>
        /// Gets the 2D transform that results from the fit.
        /// </summary>
        public LinearTransform2D Transform
        {
            get
            {
                ComputeLeastSquareFit();
                // A copy is returned so callers cannot alter the cached fit.
                return m_transform != null ? new LinearTransform2D(m_transform) : null;
            }
        }

        /// <summary>
        /// Add a point to the fit procedure.
        /// </summary>
        /// <param name="p">The first point.</param>
        /// <param name="q">The second point.</param>
        public void Add( Point2D p, Point2D q )
        {
            var lsPoint = new LsPoint( p, q, 1 );
            m_points.Add( lsPoint );
            Add( lsPoint );
        }

        /// <summary>
        /// Add a point to the fit procedure.
        /// </summary>
        /// <param name="p">The first point.</param>
        /// <param name="q">The second point.</param>
        /// <param name="pWeight">The weight of the points.</param>
        public void Add( Point2D p, Point2D q, double pWeight )
        {
            var lsPoint = new LsPoint( p, q, pWeight );
            m_points.Add( lsPoint );
            Add( lsPoint );
        }
        
        /// <summary>
        /// Clears the data.
        /// </summary>
        public void Clear()
        {
            m_points.Clear();
            m_transform = null;
            m_numEnabledPoints = 0;
            m_a = 0;
            m_b = 0;
            m_c = 0;
            m_d = 0;
            m_e = 0;
            m_f = 0;
            m_g = 0;
            TotalWeight = 0;
        }

        /// <summary>
        /// Gets the first point of a given index.
        /// </summary>
        /// <param name="pIndex">Index of the point.</param>
        /// <returns>The point at the given index, the default point if not valid.</returns>
        public Point2D GetFirstPoint( int pIndex )
        {
            return pIndex >= 0 && pIndex < m_points.Count ? ((LsPoint)m_points[pIndex]).P : default(Point2D);
        }

        /// <summary>
        /// Gets a value indicating whether the point at the given index is rejected from the fit procedure.
        /// </summary>
        /// <param name="pIndex">Index of the point.</param>
        /// <returns>True, if the point was rejected in the fit procedure.</returns>
        public bool GetIsRejected( int pIndex )
        {
            if( pIndex < 0 || pIndex >= m_points.Count )
            {
                return false;
            }

            // The fit is run first so the enabled flag reflects rejection under current settings.
            ComputeLeastSquareFit();
            return !((LsPoint)m_points[pIndex]).Enabled;
        }

        /// <summary>
        /// Gets the number of point currently rejected from the fit procedure.
        /// </summary>
        /// <returns>Number of points rejected.</returns>
        public int GetNumRejected()
        {
            var rejectCount = 0;
            for( var i = 0; i < m_points.Count; ++i )
            {
                // The first call may run the fit; later calls reuse the cached result.
                if( GetIsRejected( i ) )
                {
                    ++rejectCount;
                }
            }
            return rejectCount;
        }

        /// <summary>
        /// Gets the error for a given point.
        /// </summary>
        /// <param name="pIndex">Index of the point.</param>
        /// <returns>The error for the given point.</returns>
        public double GetPointError( int pIndex )
        {
            if( pIndex < 0 || pIndex >= m_points.Count )
            {
                return 0;
            }

            ComputeLeastSquareFit();
            return System.Math.Sqrt( ((LsPoint)m_points[pIndex]).ErrorSq );
        }
        /// <summary>
        /// Gets the weight of a given point.
        /// </summary>
        /// <param name="pIndex">Index of the point.</param>
        /// <returns>The weight for the given point.</returns>
        public double GetPointWeight( int pIndex )
        {
            return pIndex >= 0 && pIndex < m_points.Count ? ((LsPoint)m_points[pIndex]).Weight : 0;
        }

        /// <summary>
        /// Gets the second point of a given index.
        /// </summary>
        /// <param name="pIndex">Index of the point.</param>
        /// <returns>The point at the given index, the default point if not valid.</returns>
        public Point2D GetSecondPoint( int pIndex )
        {
            return pIndex >= 0 && pIndex < m_points.Count ? ((LsPoint)m_points[pIndex]).Q : default(Point2D);
        }

        /// <summary>
        /// Adds a point.
        /// </summary>
        /// <param name="pLsPoint">New least-square fitting point.</param>
        private void Add( LsPoint pLsPoint )
        {
            // Any change to the sums invalidates the cached transform so the next query refits.
            m_transform = null;
            m_numEnabledPoints++;

            // Running sums of the normal equations, kept incrementally so enabling or disabling
            // one point costs constant time instead of a full rescan. Remove must subtract exactly
            // these same terms.
            m_a += pLsPoint.Weight * (pLsPoint.P.X * pLsPoint.P.X + pLsPoint.P.Y * pLsPoint.P.Y);
            m_b += pLsPoint.Weight * pLsPoint.P.X;
            m_c += pLsPoint.Weight * pLsPoint.P.Y;
            m_d += pLsPoint.Weight * (pLsPoint.P.X * pLsPoint.Q.X + pLsPoint.P.Y * pLsPoint.Q.Y);
            m_e += pLsPoint.Weight * (pLsPoint.P.X * pLsPoint.Q.Y - pLsPoint.P.Y * pLsPoint.Q.X);
            m_f += pLsPoint.Weight * pLsPoint.Q.X;
            m_g += pLsPoint.Weight * pLsPoint.Q.Y;
            TotalWeight += pLsPoint.Weight;
        }

        /// <summary>
        /// Compute error.
        /// </summary>
        private void ComputeError()
        {
            m_maxErrorIndex = -1;
            m_maxError = 0;
            m_errorAverage = 0;
            m_spreadAverage = 0;

            if( m_transform == null )
            {
                return;
            }

            var maxErrorSq = 0.0;
            var averageErrorSq = 0.0;
            for( var i = 0; i < m_points.Count; ++i )
            {
                var lsPoint = (LsPoint)m_points[i];
                // Error is refreshed for disabled points too, so GetPointError reports how far a
                // rejected pair lies from the current fit.
                lsPoint.TestPoint = lsPoint.P * m_transform;
                // Stored error is weighted, so a heavier point needs a smaller distance to produce
                // the same error.
                lsPoint.ErrorSq = lsPoint.Weight * lsPoint.TestPoint.GetDistanceSq( lsPoint.Q );

                if( !lsPoint.Enabled )
                {
                    continue;
                }

                averageErrorSq += lsPoint.ErrorSq;

                // Strictly greater is needed to replace the maximum, so on ties the earliest index
                // is kept; with all errors zero the index stays -1.
                if( maxErrorSq >= lsPoint.ErrorSq )
                {
                    continue;
                }

                maxErrorSq = lsPoint.ErrorSq; // maximum error
                m_maxErrorIndex = i;
            }

            m_maxError = System.Math.Sqrt( maxErrorSq );
            // Weighted RMS over enabled points, since TotalWeight only counts enabled weights. Abs
            // guards against small negative sums from negative weights.
            m_errorAverage = System.Math.Sqrt( System.Math.Abs( averageErrorSq ) / TotalWeight );
            // Spread uses the same denominator as the solve, giving an RMS distance of P from its
            // centroid scaled by the square root of two.
            m_spreadAverage = System.Math.Sqrt( System.Math.Abs( 2 * m_denominator ) / (TotalWeight * TotalWeight) );
        }

        /// <summary>
        /// Computes an iterative transform.
        /// </summary>
        private void ComputeIterativeTransform()
        {
            // Each pass refits, then disables the single worst enabled pair. The loop ends when no
            // fit exists, the worst error is below MinRejectDistance, or MaxRejections pairs were
            // dropped in this run.
            for( var i = 0; i < m_points.Count; ++i )
            {
                SetEnabled( i, true );
            }
            var rejectCount = 0;
            do
            {
                ComputeTransform();
                ComputeError();

                // The transform check comes first because a failed fit leaves m_maxErrorIndex at
                // -1.
                if( m_transform == null || m_maxError < m_minRejectDistance || rejectCount >= m_maxRejections )
                {
                    break;
                }

                // Disabling clears the cached transform, so the next pass always refits without
                // that pair.
                SetEnabled( m_maxErrorIndex, false );
                ++rejectCount;
            }
            while( true );
        }

        /// <summary>
        /// Computes the least square fit.
        /// </summary>
        private void ComputeLeastSquareFit()
        {
            // The cached transform doubles as the "fit is current" flag; every mutator sets it to
            // null to force recomputation on the next query.
            if( m_transform == null )
            {
                ComputeIterativeTransform();
            }
        }

        /// <summary>
        /// Computes the transform based on least square fit.
        /// </summary>
        private void ComputeTransform()
        {
            m_transform = null;
            m_denominator = 0;

            if( m_numEnabledPoints <= 0 || TotalWeight <= 0 )
            {
                return;
            }

            // Determinant of the normal equations after eliminating the scale terms; it equals the
            // weighted spread of P about its weighted centroid times TotalWeight. Zero or less
            // means all enabled P coincide (or weights cancel), so no unique fit exists and the
            // transform stays null.
            m_denominator = m_a * TotalWeight - (m_b * m_b) - (m_c * m_c);
            if( m_denominator <= 0 || m_a == 0 )
            {
                return;
            }

            // Closed-form solution of the normal equations for translation. Example:
            // P=(0,0),(1,0), Q=(1,1),(1,2), unit weights gives a=1,b=1,c=0,d=1,e=2,f=2,g=3, W=2,
            // denominator=1, dx=1, dy=1, sy=0, sx=2.
            double dx = (m_a * m_f - m_b * m_d + m_c * m_e) / m_denominator;
            double dy = (m_a * m_g - m_c * m_d - m_b * m_e) / m_denominator;
            // sy is the s·cos term and sx the s·sin term of a similarity transform; both are
            // recovered from d and e once the translation is known.
            double sy = (m_d - m_b * dx - m_c * dy) / m_a;
            double sx = (m_e + m_c * dx - m_b * dy) / m_a;

            // A zero linear part would collapse every point onto the translation, so it is treated
            // as no fit.
            if( sy == 0 && sx == 0 )
            {
                return;
            }

            // Rows (sy, sx) and (-sx, sy) constrain the fit to uniform scale plus rotation, with
            // no shear or mirroring, which is what the sums a..g assume.
            m_transform = new LinearTransform2D( new Vector2D( sy, sx ), new Vector2D( -sx, sy ),
                                                      new Vector2D( dx, dy ) );
        }

        /// <summary>
        /// Computes the correlation.
        /// </summary>
        /// <returns>The correlation value .</returns>
        private double GetCorrelation()
        {
            var sum1 = new Vector2D( 0, 0 );
            var sum2 = new Vector2D( 0, 0 );
            var sum1_2 = new Vector2D( 0, 0 );
            var sum2_2 = new Vector2D( 0, 0 );
            var sum1_2_sum2 = new Vector2D( 0, 0 );
            if( m_transform == null || m_numEnabledPoints <= 0 || TotalWeight <= 0 )
            {
                return 0;
            }
            // Relies on TestPoint set by ComputeError during the fit, so this must run only after
            // ComputeLeastSquareFit.
            foreach( LsPoint pt in m_points.ToArray())
            {
                if( !pt.Enabled )
                {
                    continue;
                }

                Vector2D ptTest = (Vector2D)pt.TestPoint;
                Vector2D ptQ = (Vector2D)pt.Q;
                sum1 += pt.Weight * ptTest;
                sum2 += pt.Weight * ptQ;
                sum1_2 += new Vector2D( pt.Weight * ptTest.X * ptTest.X, pt.Weight * ptTest.Y * ptTest.Y );
                sum2_2 += new Vector2D( pt.Weight * ptQ.X * ptQ.X, pt.Weight * ptQ.Y * ptQ.Y );
                sum1_2_sum2 += new Vector2D( pt.Weight * ptTest.X * ptQ.X, pt.Weight * ptTest.Y * ptQ.Y );
            }

            Vector2D mean1 = sum1 * (1.0 / TotalWeight);
            Vector2D mean2 = sum2 * (1.0 / TotalWeight);
            // Squared weighted Pearson coefficient between fitted and target X; nsZ is the same
            // for Y. The result is the geometric mean of the two absolute coefficients. A constant
            // coordinate makes the divisor zero and yields NaN or infinity.
            double nsXY = (sum1_2_sum2.X - TotalWeight * mean1.X * mean2.X) *
                          (sum1_2_sum2.X - TotalWeight * mean1.X * mean2.X) /
                          ((sum1_2.X - TotalWeight * mean1.X * mean1.X) *
                           (sum2_2.X - TotalWeight * mean2.X * mean2.X));
            double nsZ = (sum1_2_sum2.Y - TotalWeight * mean1.Y * mean2.Y) *
                         (sum1_2_sum2.Y - TotalWeight * mean1.Y * mean2.Y) /
                         ((sum1_2.Y - TotalWeight * mean1.Y * mean1.Y) *
                          (sum2_2.Y - TotalWeight * mean2.Y * mean2.Y));

            return System.Math.Sqrt( nsXY * nsZ );
        }

        /// <summary>
        /// Removes the given point.
        /// </summary>
        /// <param name="pLsPoint">Point to remove.</param>
        private void Remove( LsPoint pLsPoint )
        {
            m_transform = null;
            m_numEnabledPoints--;

            m_a -= pLsPoint.Weight * (pLsPoint.P.X * pLsPoint.P.X + pLsPoint.P.Y * pLsPoint.P.Y);
            m_b -= pLsPoint.Weight * pLsPoint.P.X;
            m_c -= pLsPoint.Weight * pLsPoint.P.Y;
            m_d -= pLsPoint.Weight * (pLsPoint.P.X * pLsPoint.Q.X + pLsPoint.P.Y * pLsPoint.Q.Y);
            m_e -= pLsPoint.Weight * (pLsPoint.P.X * pLsPoint.Q.Y - pLsPoint.P.Y * pLsPoint.Q.X);
            m_f -= pLsPoint.Weight * pLsPoint.Q.X;
            m_g -= pLsPoint.Weight * pLsPoint.Q.Y;
            TotalWeight -= pLsPoint.Weight;
        }

        /// <summary>
        /// Enables or disables the given point.
        /// </summary>
        /// <param name="pIndex">Index of the point to enable/disable.</param>
        /// <param name="pEnabled">If true, the point will be enabled.</param>
        private void SetEnabled( int pIndex, bool pEnabled )
        {
            if( pIndex < 0 || pIndex >= m_points.Count )
            {
                return;
            }

            var pt = (LsPoint)m_points[pIndex];
            // Skipping an unchanged state prevents the same point being added to or removed from
            // the sums twice.
            if( pt.Enabled == pEnabled )
            {
                return;
            }

            // Update the running sums by adding or removing this point.
            pt.Enabled = pEnabled;
            if( pEnabled )
            {
                Add( pt );
            }
            else
            {
                Remove( pt );
            }
        }
    }
}
