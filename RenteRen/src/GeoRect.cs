/*
 * Two-dimensional counterpart of Geo3DRect over x and y, with the same inclusive containment,
 * touching-counts overlap test, overlap rectangle and union operations, plus Min and Max
 * properties over the corner fields.
 */
using System;
using System.Runtime.InteropServices;

namespace RenteRen
{
public struct GeoRect
{
	internal GeoPoint mMin;

	internal GeoPoint mMax;

	/// <summary>
	/// Min returns a copy of the corner, so change the rectangle by assigning a whole point to Min.
	/// </summary>
	public GeoPoint Min
	{
		get
		{
			return mMin;
		}
		set
		{
			mMin = value;
		}
	}

	public GeoPoint Max
	{
		get
		{
			return mMax;
		}
		set
		{
			mMax = value;
		}
	}

	public GeoRect(GeoPoint min, GeoPoint max)
	{
		mMin = min;
		mMax = max;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool Contains(Geo3DPoint pt)
	{
		// Takes a 3D point but tests only x and y, so its z has no effect.
		return (((pt.x >= mMin.x && pt.x <= mMax.x && pt.y >= mMin.y && pt.y <= mMax.y) ? true : false) ? true : false);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool Contains(GeoPoint pt)
	{
		return (((pt.x >= mMin.x && pt.x <= mMax.x && pt.y >= mMin.y && pt.y <= mMax.y) ? true : false) ? true : false);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool IntersectsWidth(GeoRect rect)
	{
		// Edges that touch count as overlap; for example, [0,0]-[2,2] and [2,1]-[5,5] intersect
		// along x = 2.
		return !(rect.mMax.x < mMin.x || rect.mMax.y < mMin.y || rect.mMin.x > mMax.x || rect.mMin.y > mMax.y);
	}

	public GeoRect Intersects(GeoRect rect)
	{
		// When the rectangles are apart, the result keeps the default zeroed corners.
		GeoRect result = default(GeoRect);
		if (IntersectsWidth(rect))
		{
			// Example: [0,0]-[4,4] and [2,1]-[6,5] give [2,1]-[4,4].
			result.mMin.x = Math.Max(mMin.x, rect.mMin.x);
			result.mMin.y = Math.Max(mMin.y, rect.mMin.y);
			result.mMax.x = Math.Min(mMax.x, rect.mMax.x);
			result.mMax.y = Math.Min(mMax.y, rect.mMax.y);
		}
		return result;
	}

	/// <summary>
	/// Grows this rectangle in place, and each bound only moves outward; for example, [0,0]-[2,2]
	/// with [1,-1]-[3,1] becomes [0,-1]-[3,2].
	/// </summary>
	public void MakeUnion(GeoRect rect)
	{
		checked
		{
			if (rect.mMin.x < mMin.x)
			{
				mMin.x = rect.mMin.x;
			}
			if (rect.mMax.x > mMax.x)
			{
				mMax.x = rect.mMax.x;
			}
			if (rect.mMin.y < mMin.y)
			{
				mMin.y = rect.mMin.y;
			}
			if (rect.mMax.y > mMax.y)
			{
				mMax.y = rect.mMax.y;
			}
		}
	}

	public GeoRect Union(GeoRect rect)
	{
		checked
		{
			// Starts from a copy of this rectangle, so the receiver stays unchanged.
			GeoRect result = this;
			if (rect.mMin.x < result.mMin.x)
			{
				result.mMin.x = rect.mMin.x;
			}
			if (rect.mMax.x > result.mMax.x)
			{
				result.mMax.x = rect.mMax.x;
			}
			if (rect.mMin.y < result.mMin.y)
			{
				result.mMin.y = rect.mMin.y;
			}
			if (rect.mMax.y > result.mMax.y)
			{
				result.mMax.y = rect.mMax.y;
			}
			return result;
		}
	}

	public override string ToString()
	{
		return string.Format("{0}-{1}", mMin.ToString(), mMax.ToString());
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static bool operator ==(GeoRect r1, GeoRect r2)
	{
		// Relies on GeoPoint's == operator for each corner.
		return ((r1.mMin == r2.mMin && r1.mMax == r2.mMax) ? true : false);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static bool operator !=(GeoRect r1, GeoRect r2)
	{
		return ((!(r1.mMin != r2.mMin) && !(r1.mMax != r2.mMax)) ? false : true);
	}
}
}
