/*
 * Holds a 2D affine transform as six doubles: the top two rows of a 3x3 matrix whose implied last
 * row is (0,0,1). It maps points, vectors and headings. A new instance is the identity. The
 * Get*Transform builders each make an elementary matrix and combine it with operator *, so the
 * current transform runs first and the new step runs after it.
 */
using System;

namespace QualaZo.Common.Utilities.Geometry
{
	/// <summary>
	/// this class represents a linear transformation from one space into another,
	/// where both spaces are 2-dimensional. A last row is implied in the
	/// transformation matrix so that translations are possible. This last row is (0,0,1).
	/// </summary>
	[Serializable()]
	public class LinearTransform2d
	{
        // matrix[1][1] and matrix[0][0]
        private double _matrix0_0 = 1;
        private double _matrix1_1 = 1;
        /// <summary>
        /// The first index is the row and the second is the column. Column 2 holds the translation.
        /// These four fields start at zero, so together with the diagonal set to 1 the default is
        /// the identity.
        /// </summary>
        private double _matrix0_1;
        private double _matrix0_2;
        private double _matrix1_0;
        private double _matrix1_2;

		public LinearTransform2d()
		{
		}

		public LinearTransform2d(LinearTransform2d pTransform)
		{
			// A null source leaves the new instance as the identity instead of throwing.
			if (pTransform == null)
				return;
			_matrix0_0 = pTransform._matrix0_0;
			_matrix0_1 = pTransform._matrix0_1;
			_matrix0_2 = pTransform._matrix0_2;
			_matrix1_0 = pTransform._matrix1_0;
			_matrix1_1 = pTransform._matrix1_1;
			_matrix1_2 = pTransform._matrix1_2;
		}

		/// <summary>
		/// constructs a LinearTransform2d using 3 defining vectors : the x-axis,
		/// the y-axis, and the translation. The resulting Transform2d looks like this :
		/// 
		/// [ xAxis.X yAxis.X pTranslation.X ]
		/// [ xAxis.Y yAxis.Y pTranslation.Y ]
		/// [    0       0          1        ]
		/// 
		/// </summary>
		public LinearTransform2d(Vector2d pXAxis, Vector2d pYAxis, Vector2d pTranslation)
		{
			// Each axis vector fills one column, so it is the image of the unit vector (1,0) or
			// (0,1) before translation.
			_matrix0_0 = pXAxis.X;
			_matrix0_1 = pYAxis.X;
			_matrix0_2 = pTranslation.X;

			_matrix1_0 = pXAxis.Y;
			_matrix1_1 = pYAxis.Y;
			_matrix1_2 = pTranslation.Y;
		}

		public Vector2d XAxis 
		{
			get { return new Vector2d(_matrix0_0, _matrix1_0); }
		}

	    public Vector2d YAxis 
		{
			get { return new Vector2d(_matrix0_1, _matrix1_1); }
		}

		public Vector2d Translation 
		{
			get { return new Vector2d(_matrix0_2, _matrix1_2); }
		}

		// -----------------------------
		// transformation-generating methods
		// -----------------------------
		public LinearTransform2d GetTranslatedTransform(Vector2d pV) 
		{
			LinearTransform2d pTranslate = new LinearTransform2d();
			pTranslate._matrix0_2 = pV.X;
			pTranslate._matrix1_2 = pV.Y;
			// The result applies this transform first and then the shift. For example, from the
			// identity, shifting by (2,3) sends point (1,1) to (3,4).
			return this * pTranslate;
		}

		public LinearTransform2d GetRotatedTransform(Angle pAngle) 
		{
			LinearTransform2d pRotate = new LinearTransform2d();
			double sinVal = pAngle.Sin;
			double cosVal = pAngle.Cos;
			// This maps (1,0) to (cos, sin) and (0,1) to (-sin, cos).
			pRotate._matrix0_0 = cosVal;
			pRotate._matrix0_1 = -sinVal;
			pRotate._matrix1_0 = sinVal;
			pRotate._matrix1_1 = cosVal;
			return this * pRotate;
		}

		public LinearTransform2d GetScaledTransform(double pScaleX, double pScaleY) 
		{
			LinearTransform2d pScale = new LinearTransform2d();
			pScale._matrix0_0 = pScaleX;
			pScale._matrix1_1 = pScaleY;
			return this * pScale;
		}

		public LinearTransform2d GetShearedTransform(double pShearX, double pShearY) 
		{
			LinearTransform2d pShear = new LinearTransform2d();
			// The shear maps (x,y) to (x + pShearX*y, pShearY*x + y).
			pShear._matrix0_1 = pShearX;
			pShear._matrix1_0 = pShearY;
			return this * pShear;
		}

		// -----------------
		// transformations
		// -----------------
		public static LinearTransform2d operator *(LinearTransform2d a, LinearTransform2d b) 
		{
			LinearTransform2d X = new LinearTransform2d();
			// If either operand is null, the result is the identity rather than an exception.
			if (a == null || b == null) return X;

			// This is the matrix product b·a including the translation column. Applying the result
			// to a point equals applying a and then b.
			X._matrix0_0 = b._matrix0_0 * a._matrix0_0 + b._matrix0_1 * a._matrix1_0;
			X._matrix0_1 = b._matrix0_0 * a._matrix0_1 + b._matrix0_1 * a._matrix1_1;
			X._matrix0_2 = b._matrix0_0 * a._matrix0_2 + b._matrix0_1 * a._matrix1_2 + b._matrix0_2;
			X._matrix1_0 = b._matrix1_0 * a._matrix0_0 + b._matrix1_1 * a._matrix1_0;
			X._matrix1_1 = b._matrix1_0 * a._matrix0_1 + b._matrix1_1 * a._matrix1_1;
			X._matrix1_2 = b._matrix1_0 * a._matrix0_2 + b._matrix1_1 * a._matrix1_2 + b._matrix1_2;

			return X;
		}

		public static Point2d operator *(Point2d p, LinearTransform2d pTransform) 
		{
			Point2d q = new Point2d();
			if (pTransform == null) 
				return q;
			// A point is treated as a column (x,y,1), so the translation is added.
			q.X = p.X * pTransform._matrix0_0 + p.Y * pTransform._matrix0_1 + pTransform._matrix0_2;
			q.Y = p.X * pTransform._matrix1_0 + p.Y * pTransform._matrix1_1 + pTransform._matrix1_2;
			return q;
		}

		public static Vector2d operator *(Vector2d v, LinearTransform2d pTransform) 
		{
			Vector2d v2 = new Vector2d();
			if (pTransform == null) 
				return v2;
			// A vector has no position, so only the 2x2 part is used and the translation is
			// ignored.
			v2.X = v.X * pTransform._matrix0_0 + v.Y * pTransform._matrix0_1;
			v2.Y = v.X * pTransform._matrix1_0 + v.Y * pTransform._matrix1_1;
			return v2;
		}

		/// <summary>
		/// rotates the heading by multiplying the transform by the vector
		/// with x and y equal to (h, 1).
		/// </summary>
		public static Heading operator *(Heading h, LinearTransform2d pTransform) 
		{
			Vector2d v = new Vector2d(h, 1);
			// Only the linear part acts here, so the translation of the transform has no effect on
			// the heading.
			v = v * pTransform;
			return v.Heading;
		}

		// -----------------
		// misc methods
		// -----------------
		public override string ToString() 
		{
			// The matrix is written row by row, e.g. the identity gives ((1,0,0),(0,1,0)).
			return "((" + _matrix0_0 + "," + _matrix0_1 + "," + _matrix0_2 + 
                   "),(" + _matrix1_0 + "," + _matrix1_1 + "," + _matrix1_2 + "))";
		}
	}
}
