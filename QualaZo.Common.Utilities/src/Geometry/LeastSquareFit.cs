using System;
using System.Collections;

namespace QualaZo.Common.Utilities.Geometry
{
	/// <summary>
	/// This class is used to fit a LinearTransform2d class to a set of points using a
	/// least-squares approximation. Each point may be given a weight, and may optionally
	/// be enabled or disabled.
	/// The idea behind this class is that you can throw a bunch of points to it, and it
	/// will do its best to try to relate these points with each other. The accuracy of the
	/// fit depends on whether any single point or subset of points contributes too much
	/// error, which is something that can be determined after the fit has completed.
	/// The fit is a function of translation and rotation+scaling. Because this class adjusts
	/// the transform after removing suspect points, it tends to return better results.
	/// </summary>
	[Serializable()]
	public class LeastSquareFit
	{
		/// <summary>
		/// Zero by default, so until this is set any non-zero maximum error marks a point for
		/// rejection, limited only by MaxRejections. Setting it drops the cached transform so the
		/// next read refits.
		/// </summary>
		public double MinRejectDistance   // the error at or above which a point may be rejected
		{
			get { return _minRejectDistance;	}
			set
			{
				_minRejectDistance = value; // set value
				_transform = null;          // invalidate transform
			}
		}

		/// <summary>
		/// Zero by default, which means no point is ever rejected. The setter drops the cached
		/// transform so the next read refits with the new limit.
		/// </summary>
		public int MaxRejections   // the maximum number of rejections that may occur.
		{
			get { return _maxRejections; }
			set
			{
				_maxRejections = value; // set value
				_transform = null;      // invalidate transform
			}
		}

		/// <summary>
		/// returns the linear transform, or null if none available
		/// </summary>
		public LinearTransform2d Transform
		{
			get
			{
				// Reading any result property may run the whole fit, including rejections, which
				// permanently disables points in the list.
				ComputeLeastSquareFit();                // recompute if necessary
				// A copy is returned so callers cannot change the cached transform that later
				// reads rely on.
				return (_transform == null) ? null : // return
					   new LinearTransform2d(_transform);
			}
		}

		/// <summary>
		/// returns the maximum error among the enabled points if the least-square
		/// fit could be computed. Otherwise returns 0.
		/// </summary>
		public double MaxError
		{
			get
			{
				ComputeLeastSquareFit();    // recompute if necessary
				return _maxError;           // return value
			}
		}

		/// <summary>
		/// returns the average error (which is the root-mean-square error) if the least-square
		/// fit could be computed. Otherwise returns 0.
		/// </summary>
		public double ErrorAverage
		{
			get
			{
				ComputeLeastSquareFit();    // recompute if necessary
				return _errorAverage;       // return value
			}
		}

		/// <summary>
		/// returns an estimate of the spread of the set of points (which may be thought of as the average
		/// distance from one point to another in the original data set). This is
		/// equal to sqrt(2*denominator/totalWeight) where denominator and totalWeight are 
		/// computed in the least-square transform.
		/// </summary>
		public double SpreadAverage
		{
			get
			{
				ComputeLeastSquareFit();    // recompute if necessary
				return _spreadAverage;      // return value
			}
		}

		/// <summary>
		/// returns a correlation factor, ranging between 0 and 1, showing the correlation
		/// quality of the least square fit.
		/// </summary>
		public double Correlation
		{
			get
			{
				ComputeLeastSquareFit();    // recompute if necessary
				return GetCorrelation();    // return the correlation
			}
		}

		/// <summary>
		/// returns the count of points in the least-square fit. Each point consists
		/// of a pair of point objects.
		/// </summary>
		public int Count
		{
			// The count includes rejected points; use GetNumRejected to tell them apart.
			get { return _points != null ? _points.Count : 0; }
		}

		/// <summary>
		/// returns the total weight of all the points in the least-square fit
		/// </summary>
		public double TotalWeight
		{
			// Read straight from the running sums without refitting, so before a fit this still
			// includes points that a later fit would reject.
			get { return _totalWeight; }
		}

		/// <summary>
		/// This struct contains a pair of points (P and Q), and a weight (W). Each point also
		/// contains an enabled flag - if this is true, the point is used when
		/// finding a least-squares fit. If not, the point is not used.
		/// </summary>
		[Serializable()]
		private class LSPoint
		{
			public Point2d P;          // first point
			public Point2d Q;          // second point
			public double Weight;      // weight given to the point (typically, 1.0)
			public bool Enabled;
			/// <summary>
			/// Only meaningful after ComputeError has run against the current transform.
			/// </summary>
			public Point2d TestPoint;  // test point, computed as "P * mMatrix"
			/// <summary>
			/// Holds the weighted squared distance, so the error of a weight-4 point at distance 1
			/// is 4, and GetPointError returns 2.
			/// </summary>
			public double ErrorSq;     // "TestPoint.GetDistanceSq(Q) * Weight"

			public LSPoint(Point2d p, Point2d q, double pWeight)
			{
				P = p;
				Q = q;
				Weight = pWeight;
				Enabled = true;
			}
		}

        private double _minRejectDistance;
        private int _maxRejections;

		private LinearTransform2d _transform;   // the transform relating the 2 point sets, or null if none found
		private double _maxError;               // the maximum error between the P/Q pairs
		private double _errorAverage;           // the average error between the P/Q pairs - this is the root-mean-square error
	    private double _spreadAverage;          // average of the spread in P/Q pairs
		private double _totalWeight;            // the total of all the weights. This may differ from mNumEnabledPoints
									            // if some weights are not 1.
		private int _numEnabledPoints;          // the total count of enabled points

		// intermediate variables used while computing the fit
		private double _denominator;    // TotalWeight*SquareX+Xavg*Xavg+Yavg*Yavg
		/// <summary>
		/// Stays -1 when no enabled point has a positive error.
		/// </summary>
		private int _maxErrorIndex;     // the index of the point with the maximum error

		// these variables are kept around incase we want to add more points and
		// we want to work off an more useful sum
		private double _a, _b, _c, _d, _e, _f, _g;

		/// <summary>
		/// Indices into this list are the public point indices, so points are only ever appended or
		/// cleared, never removed, and disabling keeps them in place.
		/// </summary>
		private readonly ArrayList _points = new ArrayList();   // array of pointsets

		// ------------
		// constructors
		// ------------

		public LeastSquareFit()
		{
		}

		/// <summary>
		/// adds a pair of points to the least-squares object
		/// </summary>
		public void Add(Point2d p, Point2d q)
		{
			LSPoint point = new LSPoint(p, q, 1.0);
			_points.Add(point);
			// Folds the new point into the running sums and drops the cached transform.
			Add(point);
		}

		/// <summary>
		/// adds a pair of points to the least-squares object
		/// </summary>
		public void Add(Point2d p, Point2d q, double pWeight)
		{
			LSPoint point = new LSPoint(p, q, pWeight);
			_points.Add(point);
			Add(point);
		}

		/// <summary>
		/// removes all the point pairs in the least-squares object
		/// </summary>
		public void Clear()
		{
			_points.Clear();    // clear all points
			_transform = null;
			_numEnabledPoints = 0;
			// The running sums must be reset together with the list, or a later fit would still
			// include the cleared points.
			_a = _b = _c = _d = _e = _f = _g = 0;
			_totalWeight = 0;
		}

		/// <summary>
		/// returns the P component of a given point set
		/// </summary>
		public Point2d GetFirstPoint(int pIndex)
		{
			if (pIndex < 0 || pIndex >= _points.Count)
				return new Point2d(0, 0);
			return ((LSPoint)_points[pIndex]).P;
		}

		/// <summary>
		/// returns the Q component of a given point set
		/// </summary>
		public Point2d GetSecondPoint(int pIndex)
		{
			if (pIndex < 0 || pIndex >= _points.Count)
				return new Point2d(0, 0);
			return ((LSPoint)_points[pIndex]).Q;
		}

		/// <summary>
		/// returns the weight component of a given point set
		/// </summary>
		public double GetPointWeight(int pIndex)
		{
			if (pIndex < 0 || pIndex >= _points.Count)
				return 0;
			return ((LSPoint)_points[pIndex]).Weight;
		}

		/// <summary>
		/// returns the error in a given point if the least-square transformation
		/// could be computed. Otherwise returns 0.
		/// </summary>
		public double GetPointError(int pIndex)
		{
			if (pIndex < 0 || pIndex >= _points.Count)
				return 0;
			ComputeLeastSquareFit();    // recompute if necessary
			// ErrorSq already includes the weight, so this is sqrt(weight) times the distance, not
			// the plain distance.
			return Math.Sqrt(((LSPoint)_points[pIndex]).ErrorSq);
		}

		/// <summary>
		/// returns if the point at the given index was rejected from the least
		/// square fit process.
		/// </summary>
		public bool GetIsRejected(int pIndex)
		{
			if (pIndex < 0 || pIndex >= _points.Count)
				return false;

			ComputeLeastSquareFit();    // recompute if necessary
			// A disabled point counts as rejected here, because only the fit ever disables points.
			return !((LSPoint)_points[pIndex]).Enabled;
		}

		/// <summary>
		/// gets the number of points rejected by the least-square fit.
		/// </summary>
		public int GetNumRejected()
		{
			int numRejected = 0;
			for (int index = 0; index < _points.Count; index++)
			{
				// Each call may trigger a refit, but after the first call the transform is cached.
				if (GetIsRejected(index))
					numRejected++;
			}
			return numRejected;
		}

        /// <summary>
        /// adds a point
        /// </summary>
    	private void Add(LSPoint pLsPoint)
		{
			_transform = null;                      // invalidate transform
			_numEnabledPoints++;                    // incremenet num enabled points
			// These are the weighted sums that the closed-form fit needs: a = Σw|P|², b = ΣwPx, c
			// = ΣwPy, d = Σw(P·Q), e = Σw(P×Q), f = ΣwQx, g = ΣwQy.
			_a += pLsPoint.Weight * (pLsPoint.P.X * pLsPoint.P.X + pLsPoint.P.Y * pLsPoint.P.Y);
			_b += pLsPoint.Weight * pLsPoint.P.X;
			_c += pLsPoint.Weight * pLsPoint.P.Y;
			_d += pLsPoint.Weight * (pLsPoint.P.X * pLsPoint.Q.X + pLsPoint.P.Y * pLsPoint.Q.Y);
			_e += pLsPoint.Weight * (pLsPoint.P.X * pLsPoint.Q.Y - pLsPoint.P.Y * pLsPoint.Q.X);
			_f += pLsPoint.Weight * pLsPoint.Q.X;
			_g += pLsPoint.Weight * pLsPoint.Q.Y;
			_totalWeight += pLsPoint.Weight;
		}

        /// <summary>
        /// removes a point
        /// </summary>
        private void Remove(LSPoint pLsPoint)
		{
			_transform = null;                      // invalidate transform
			_numEnabledPoints--;                    // decrement num enabled points
			// This must subtract exactly what Add added, or the sums drift away from the set of
			// enabled points.
			_a -= pLsPoint.Weight * (pLsPoint.P.X * pLsPoint.P.X + pLsPoint.P.Y * pLsPoint.P.Y);
			_b -= pLsPoint.Weight * pLsPoint.P.X;
			_c -= pLsPoint.Weight * pLsPoint.P.Y;
			_d -= pLsPoint.Weight * (pLsPoint.P.X * pLsPoint.Q.X + pLsPoint.P.Y * pLsPoint.Q.Y);
			_e -= pLsPoint.Weight * (pLsPoint.P.X * pLsPoint.Q.Y - pLsPoint.P.Y * pLsPoint.Q.X);
			_f -= pLsPoint.Weight * pLsPoint.Q.X;
			_g -= pLsPoint.Weight * pLsPoint.Q.Y;
			_totalWeight -= pLsPoint.Weight;
		}

        /// <summary>
        /// sets enable/disable flag (disabled points are not used in the least-square fit)
        /// </summary>
    	private void SetEnabled(int pIndex, bool pEnabled)
		{
			if (pIndex < 0 || pIndex >= _points.Count)
				return;

			LSPoint lsPoint = (LSPoint) _points[pIndex];
			// The check stops a point from being added to or removed from the sums twice.
			if (lsPoint.Enabled != pEnabled)    // only proceed if flags are different
			{
				lsPoint.Enabled = pEnabled;     // change flag

				// recompute a,b,c,d,e ignoring this point
				if (pEnabled)                   // if enabling
					Add(lsPoint);               // add
				else                            // if disabling
					Remove(lsPoint);            // remove
			}
		}

        /// <summary>
        /// computes the least-square fit
        /// </summary>
    	private void ComputeLeastSquareFit()
		{
			// A null transform is the only sign that a refit is needed, so every change to the
			// inputs must clear it.
			if (_transform == null)    // recompute if null
				ComputeIterativeTransform();
		}

        /// <summary>
        /// finds the matrix with a least square fit.
        /// </summary>
    	private void ComputeIterativeTransform()
		{
			// Each refit starts from every point, so the rejections of an earlier fit don't add up.
			for (int i = 0; i < _points.Count; i++)
				SetEnabled(i, true);
			int count = 0;
			while (true)
			{
				ComputeTransform(); // generate the transform
				ComputeError();     // compute maximum error deviation
				// Stop once the worst point is under the reject distance, or once no transform can
				// be formed.
				if (_transform == null ||               // no transform
					_maxError < _minRejectDistance)     // or no points to remove
					break;					            // done
				// Once the limit is reached the last fit is kept, even though some points still
				// exceed the reject distance.
				if (count >= _maxRejections)            // maximum number of removals made
					return;
				// This disables the point, and the next iteration fits again without it. If
				// _maxErrorIndex is -1, SetEnabled ignores it.
				SetEnabled(_maxErrorIndex, false);      // step 3 - remove the point with the biggest error
				count++;
			}
		}

        /// <summary>
        /// perofrms one iteration of a least-square fit. Tries to find a transform that relates
        /// two sets of points to one another (P transformed by the transform gives
        /// a set of points as close to Q as possible
        /// </summary>
		private void ComputeTransform()
		{
			// Clearing first means every early return leaves the fit marked as unavailable.
			_transform = null;              // step 0

			_denominator = 0;
			if (_numEnabledPoints <= 0 ||   // if not enough points to compute a fit
				_totalWeight <= 0)          // or no weight
				return;                     // done

			// step 1
			_denominator = _a * _totalWeight - _b * _b - _c * _c;
			if (_denominator <= 0 ||         // if matrix singular (can't compute inverse)
				_a == 0)                    // or trying to transform these points to origin
				return;                     // done
            
            // This is the closed-form solution of the normal equations for Q ≈ s·R·P + t.
            double translationX = (_a * _f - _b * _d + _c * _e) / _denominator;
            double translationY = (_a * _g - _c * _d - _b * _e) / _denominator;
            // These are scale×cos and scale×sin of the rotation. The axes built below form the
            // matrix [[scaledCos, −scaledSin], [scaledSin, scaledCos]].
            double scaledCos = (_d - _b * translationX - _c * translationY) / _a;
            double scaledSin = (_e + _c * translationX - _b * translationY) / _a;
            // A zero scale would map every point onto the translation.
            if (scaledCos == 0 && scaledSin == 0)            // if cannot compute angle, fit is invalid
				return;
            _transform = new LinearTransform2d(
                new Vector2d(scaledCos, scaledSin),
                new Vector2d(-scaledSin, scaledCos),
                new Vector2d(translationX, translationY));
		}

        /// <summary>
        /// computes the error between Q and (P*T)
        /// </summary>
		private void ComputeError()
		{
			_maxErrorIndex = -1;    // invalidate max error index
			_maxError = 0;          // set max error to 0
			_errorAverage = 0;      // set error average to 0
			// The spread is reset here as well, so when there is no transform all four error
			// results read 0.
			_spreadAverage = 0;

			if (_transform == null) // cannot proceed w/o transform
				return;             // done

			double maxErrorSq = 0; // keep max error in SQUARE format (more efficient)
			double errorSq = 0;    // temporary to hold computed error

			// find the point that has the max error
			for (int i = 0; i < _points.Count; i++)
			{
				LSPoint lsPoint = (LSPoint) _points[i];

				// v = Q distance to P * M
				lsPoint.TestPoint = lsPoint.P * _transform; // P transformed by matrix
				// The error is computed for disabled points too, so GetPointError still reports
				// how far away a rejected point lies.
				lsPoint.ErrorSq = lsPoint.Weight * lsPoint.TestPoint.GetDistanceSq(lsPoint.Q);

				if (lsPoint.Enabled)
				{
					errorSq += lsPoint.ErrorSq;        // step 2.A

					if (maxErrorSq < lsPoint.ErrorSq)      // check current point has the max error so far
					{
						maxErrorSq = lsPoint.ErrorSq;      // found new max
						_maxErrorIndex = i;                // store index
					}
				}
			}

			// The maximum is taken only over enabled points.
			_maxError = Math.Sqrt(maxErrorSq);

			// step 2
			_errorAverage = Math.Sqrt(Math.Abs(errorSq) / _totalWeight);

			// estimate of the spread (x-y) in the point sets
			// This may be thought of as the average distance from one point to another in
			// the original data set.
			_spreadAverage =  Math.Sqrt(Math.Abs(2 * _denominator) / (_totalWeight * _totalWeight));
		}

        /// <summary>
        /// returns a factor, ranging between 0 and 1 signifying the correllation between pairs of points
        /// 1 means there's a lot of correlation, and vice versa for 0.
        /// </summary>
        private double GetCorrelation()
        {
            // Relies on TestPoint values from the last ComputeError, so it must only be called
            // after a fit.
            if (_transform == null || _numEnabledPoints <= 0 || _totalWeight <= 0)	// no fit or no enough enabled  points
                return 0;										// cannot determine

            Vector2d testPointSum = new Vector2d(0, 0);
            Vector2d qPointSum = new Vector2d(0, 0);
            Vector2d testPointSquareSum = new Vector2d(0, 0);
            Vector2d qPointSquareSum = new Vector2d(0, 0);
            Vector2d testQPointSum = new Vector2d(0, 0);

            foreach (LSPoint lsPoint in _points)
            {
                if (lsPoint.Enabled)
                {
                    Vector2d testPoint = (Vector2d)lsPoint.TestPoint;
                    Vector2d qPoint = (Vector2d)lsPoint.Q;

                    testPointSum    += lsPoint.Weight * testPoint;
                    qPointSum       += lsPoint.Weight * qPoint;

                    testPointSquareSum.X += lsPoint.Weight * testPoint.X * testPoint.X;
                    testPointSquareSum.Y += lsPoint.Weight * testPoint.Y * testPoint.Y;

                    qPointSquareSum.X += lsPoint.Weight * qPoint.X * qPoint.X;
                    qPointSquareSum.Y += lsPoint.Weight * qPoint.Y * qPoint.Y;

                    testQPointSum.X  += lsPoint.Weight * testPoint.X * qPoint.X;
                    testQPointSum.Y  += lsPoint.Weight * testPoint.Y * qPoint.Y;
                }
            }

            Vector2d testPointAverage = testPointSum * (1.0 / _totalWeight);
            Vector2d qPointAverage = qPointSum * (1.0 / _totalWeight);

            // correlation in X
            double correlationX = (testQPointSum.X - _totalWeight * testPointAverage.X * qPointAverage.X)
                * (testQPointSum.X - _totalWeight * testPointAverage.X * qPointAverage.X) /
                ((testPointSquareSum.X - _totalWeight * testPointAverage.X * testPointAverage.X)
                * (qPointSquareSum.X - _totalWeight * qPointAverage.X * qPointAverage.X));

            // correlation in Y
            double correlationY = (testQPointSum.Y - _totalWeight * testPointAverage.Y * qPointAverage.Y)
                                    * (testQPointSum.Y - _totalWeight * testPointAverage.Y * qPointAverage.Y) /
                                  ((testPointSquareSum.Y - _totalWeight * testPointAverage.Y * testPointAverage.Y)
                                   * (qPointSquareSum.Y - _totalWeight * qPointAverage.Y * qPointAverage.Y));
            
            // average out
            return Math.Sqrt(correlationX * correlationY);
        }
	}
}
