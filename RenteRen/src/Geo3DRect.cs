/*
 * Represents an axis-aligned box by its minimum and maximum corners. It offers inclusive point
 * containment, an overlap test and the overlap box, growth to cover another box, and equality that
 * compares both corners with the point type's own operators.
 */
using System;
using System.Runtime.InteropServices;

namespace RenteRen
{
public struct Geo3DRect
{
	/// <summary>
	/// The methods assume mMin is no greater than mMax on each axis; the constructor neither checks
	/// nor reorders the corners.
	/// </summary>
	public Geo3DPoint mMin;

	public Geo3DPoint mMax;

	public Geo3DRect(Geo3DPoint min, Geo3DPoint max)
	{
		mMin = min;
		mMax = max;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool Contains(Geo3DPoint pt)
	{
		// Bounds are inclusive on all three axes, so a point lying exactly on a face counts as
		// inside.
		return (((pt.x >= mMin.x && pt.x <= mMax.x && pt.y >= mMin.y && pt.y <= mMax.y && pt.z >= mMin.z && pt.z <= mMax.z) ? true : false) ? true : false);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool Contains(GeoPoint pt)
	{
		// Only x and y are tested; the box's z range plays no part.
		return (((pt.x >= mMin.x && pt.x <= mMax.x && pt.y >= mMin.y && pt.y <= mMax.y) ? true : false) ? true : false);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool IntersectsWidth(Geo3DRect rect)
	{
		// Boxes that only touch count as intersecting, because only a strict gap on some axis
		// rules it out; one ending at x = 4 and another starting at x = 4 intersect.
		return !(rect.mMax.x < mMin.x || rect.mMax.y < mMin.y || rect.mMax.z < mMin.z || rect.mMin.x > mMax.x || rect.mMin.y > mMax.y || rect.mMin.z > mMax.z);
	}

	public Geo3DRect Intersects(Geo3DRect rect)
	{
		// With no overlap, the default value with zeroed corners is returned.
		Geo3DRect result = default(Geo3DRect);
		if (IntersectsWidth(rect))
		{
			// Example: [0,0,0]-[4,4,4] with [2,1,3]-[6,5,9] gives [2,1,3]-[4,4,4].
			result.mMin.x = Math.Max(mMin.x, rect.mMin.x);
			result.mMin.y = Math.Max(mMin.y, rect.mMin.y);
			result.mMin.z = Math.Max(mMin.z, rect.mMin.z);
			result.mMax.x = Math.Min(mMax.x, rect.mMax.x);
			result.mMax.y = Math.Min(mMax.y, rect.mMax.y);
			result.mMax.z = Math.Min(mMax.z, rect.mMax.z);
		}
		return result;
	}

	/// <summary>
	/// Grows this box in place, moving each bound only outward; on a struct copy the change is
	/// lost.
	/// </summary>
	public void MakeUnion(Geo3DRect rect)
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
			if (rect.mMin.z < mMin.z)
			{
				mMin.z = rect.mMin.z;
			}
			if (rect.mMax.z > mMax.z)
			{
				mMax.z = rect.mMax.z;
			}
		}
	}

	public Geo3DRect Union(Geo3DRect rect)
	{
		checked
		{
			// Works on a copy, so the receiver stays unchanged and the grown box is returned.
			Geo3DRect result = this;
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
			if (rect.mMin.z < result.mMin.z)
			{
				result.mMin.z = rect.mMin.z;
			}
			if (rect.mMax.z > result.mMax.z)
			{
				result.mMax.z = rect.mMax.z;
			}
			return result;
		}
	}

	public override string ToString()
	{
		return string.Format("{0}-{1}", mMin.ToString(), mMax.ToString());
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static bool operator ==(Geo3DRect r1, Geo3DRect r2)
	{
		return ((r1.mMin == r2.mMin && r1.mMax == r2.mMax) ? true : false);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static bool operator !=(Geo3DRect r1, Geo3DRect r2)
	{
		return ((!(r1.mMin != r2.mMin) && !(r1.mMax != r2.mMax)) ? false : true);
	}
}
}
