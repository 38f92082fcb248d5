using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace RenteRen.Geocoding
{
	/// <summary>
	/// Composite GPS data representing position, altitude,
	/// heading, etc. data for a specific point.
	/// </summary>
 	public class GPSMeasure
	{
		/// <summary>
		/// The precision used for the fixed-point members of this class.
		/// </summary>
		protected const short CoordFixedPoint = 4;

		/// <remarks>
		/// Unused member.
		/// </remarks>
		internal ValueType mTimestamp;

		/// <summary>
		/// Latitude-longitude point at which this GPSMeasure occurs.
		/// </summary>
		internal GeoPoint mPosition;
		/// <summary>
		/// Current speed, default is zero.
		/// </summary>
		internal ushort mSpeed;
		/// <summary>
		/// Angle at which the feature is heading, default is 360 degrees
		/// (or 32767 raw value, which means "undefined").
		/// </summary>
		internal short mAngle;
		/// <summary>
		/// Number of satellites used in computing this GPSMeasure
		/// </summary>
		internal ushort mNbSats;
		/// <summary>
		/// Specifies the fixed-point position of the position-point.
		/// </summary>
		internal short mFixedPoint;
		/// <summary>
		/// On/Off - specifying whether or not to ignore the traffic
		/// direction.
		/// </summary>
		internal bool mIgnoreTrafficDir;

		/// <summary>
		/// Conversion from a double-precision Decimal Degrees (DD) position
		/// to a WGS84 projected map position (in the specified geoScale units)
		/// </summary>
		/// <param name="pos">DD position.</param>
		/// <param name="geoScale">Geographic units for the resulting position.</param>
		/// <remarks>End users of this class should be using the Position 
		/// (in <see cref="GeoPoint"/>) and DblPosition properties or, even better,
		/// use the <see cref="GeoPosition"/> class for geographic computations.</remarks> 
		public static int DDtoWGS84(double pos, uint geoScale) 
		{
			// Rounds half away from zero, so positive and negative values round the same way. With
			// geoScale 100000: 1.234565 gives 123456.5, then 123457; -1.234565 gives -123457.
			// Products beyond the int range do not fit in the result.
			return ((pos*geoScale<0) ? (int)(pos*geoScale-0.5) : (int)(pos*geoScale+0.5));
		}

		/// <summary>
		/// Conversion from a double-precision Decimal Degrees (DD) position
		/// to a WGS84 projected map position (in the specified geoScale units)
		/// </summary>
		/// <param name="pos">DD position.</param>
		/// <param name="geoScale">Geographic units for the resulting position.</param>
		/// <remarks>End users of this class should be using 
		/// the <see cref="Position"/> and DblPosition properties or, even better,
		/// use the <see cref="GeoPosition"/> class for geographic computations.</remarks> 
		public static double DDtoWGS84Dbl(double pos, uint geoScale) 
		{
			// No rounding is done here, so the fraction of a map unit is kept.
			return pos*geoScale;
		}

		/// <summary>
		/// Conversion from a double-precision Degrees and Decimal Minutes (DMM) position
		/// to a WGS84 projected map position (in the specified geoScale units)
		/// </summary>
		/// <param name="pos">DMM position.</param>
		/// <param name="geoScale">Geographic units for the resulting position.</param>
		/// <remarks>End users of this class should be using the Position (in <see cref="GeoPoint"/>)
		/// and DblPosition properties or, even better,
		/// use the <see cref="GeoPosition"/> class for geographic computations.</remarks> 
		public static int DMMtoWGS84(double pos, uint geoScale)
		{
			double y, dd;

			// The input is ddmm.mmmm. Integer division by 100 drops the minutes, so 4230.5 gives
			// deg 42.
			int deg = ((int)(pos)) / 100;
			// Continuing 4230.5: (4230.5 - 4200)/60 = 0.508333, so dd = 42.508333. For negative
			// input, the truncation toward zero keeps the sign on both parts.
			dd = deg + (pos - (deg*100))/60;
			y = dd*geoScale;
			// Same rounding, half away from zero, as DDtoWGS84.
			return ((y<0) ? (int)(y-0.5) : (int)(y+0.5));
		}

		/// <summary>
		/// Conversion from a double-precisionDegrees and Decimal Minutes (DMM) position
		/// to a WGS84 projected map position (in the specified geoScale units)
		/// </summary>
		/// <param name="pos">DMM position.</param>
		/// <param name="geoScale">Geographic units for the resulting position.</param>
		/// <remarks>End users of this class should be using 
		/// the <see cref="Position"/> and DblPosition properties or, even better,
		/// use the <see cref="GeoPosition"/> class for geographic computations.</remarks> 
		public static double DMMtoWGS84Dbl(double pos, uint geoScale)
		{
			// The division is integer division done before the result is stored in the double, so
			// deg is a whole number of degrees, for example 42 from 4230.5.
			double deg = ((int)(pos)) / 100;
			return (deg + (pos - (deg*100))/60)*geoScale;
		}

		/// <summary>
		/// Conversion from a Degrees, Decimal Minutes, and Decimal Seconds (DMS) position
		/// to a WGS84 projected map position (in the specified geoScale units)
		/// </summary>
		/// <param name="pos">DMS position.</param>
		/// <param name="geoScale">The geographic units for the resulting position.</param>
		/// <remarks>End users of this class should be using the Position (in <see cref="GeoPoint"/>)
		/// and DblPosition properties or, even better,
		/// use the <see cref="GeoPosition"/> class for geographic computations.</remarks> 
		public static int DMStoWGS84(double pos, uint geoScale)
		{
			double y, dd, mmmm;

			// The input is dddmmss.ss. 423030 gives deg 42, because 423030 / 10000 is truncated.
			int deg = ((int)(pos)) / 10000;
			// Integer division, so mmmm holds degrees and minutes together, with no seconds (4230
			// for 423030).
			mmmm = ((int)(pos)) / 100;
			// For 423030: 42 + (4230-4200)/60 + (423030-423000)/3600 = 42 + 0.5 + 0.008333 =
			// 42.508333.
			dd = deg + (mmmm - (deg*100))/60 + (pos - (mmmm*100))/3600;
			y = dd*geoScale;
			return ((y<0) ? (int)(y-0.5) : (int)(y+0.5));
		}

		/// <summary>
		/// Conversion from a Degrees, Decimal Minutes, and Decimal Seconds (DMS) position
		/// to a WGS84 projected map position (in the specified geoScale units)
		/// </summary>
		/// <param name="pos">DMS position.</param>
		/// <param name="geoScale">The geographic units for the resulting position.</param>
		/// <remarks>End users of this class should be using 
		/// the <see cref="Position"/> and DblPosition properties or, even better,
		/// use the <see cref="GeoPosition"/> class for geographic computations.</remarks> 
		public static double DMStoWGS84Dbl(double pos, uint geoScale)
		{
			double mmmm;
			// Same split as DMStoWGS84. Only the final rounding to int is left out.
			int deg = ((int)(pos)) / 10000;
			mmmm = ((int)(pos)) / 100;
			return (deg + (mmmm - (deg*100))/60 + (pos - (mmmm*100))/3600)*geoScale;
		}

		/// <summary>
		/// Protected constructor used internally.
		/// </summary>
		protected GPSMeasure() 
		{ 
			// Zero timestamp (mTimestamp)
			mTimestamp = null;
			// Zero speed
			mSpeed = 0;
			// Set angle to undefined
			mAngle = 32767;
			// Zero the satellite measurements
			mNbSats = 0;
			// set the fixed-point precision to its default
			mFixedPoint = 0;
			// don't ignore traffic direction by default
			mIgnoreTrafficDir = false;
		}


		/// <summary>
		/// GPSMeasure constructor.
		/// </summary>
		/// <param name="position">GeoDblPoint.</param>
		/// <param name="speed">Current speed, zero is default.</param>
		/// <param name="angle">Angle at which the feature is heading, default is 360 degrees
		/// (or 32767 raw value, which means "undefined").</param>
		/// <param name="nbStats">Number satellites used in computing this measurement.</param>
		/// <remarks>Greater precision (1/16th of a meter) is provided by this constructor.</remarks>
		public GPSMeasure(GeoDblPoint position, ushort speed,
			short angle, ushort nbStats)
		{ 
			// The GeoDblPoint overloads store the position as fixed point with 4 fraction bits
			// (1/16 unit), and mFixedPoint records that scale.
			mSpeed = speed;
			mAngle = angle;
			mNbSats = nbStats;
			mFixedPoint = CoordFixedPoint;
			// The cast to int truncates toward zero. 10.03 * 16 = 160.48 is stored as 160.
			mPosition.x =  (int)(position.x * (1 << CoordFixedPoint));
			mPosition.y =  (int)(position.y * (1 << CoordFixedPoint));
		}

		/// <summary>
		/// GPSMeasure constructor.
		/// </summary>
		/// <param name="position">GeoPoint.</param>
		/// <param name="speed">Current speed, zero is default.</param>
		/// <param name="angle">Angle at which the feature is heading, default is 360 degrees
		/// (or 32767 raw value, which means "undefined").</param>
		/// <param name="nbStats">Number satellites used in computing this measurement.</param>
		public GPSMeasure(GeoPoint position, ushort speed,
				short angle, ushort nbStats) 
		{ 
			// A GeoPoint is stored as given, and mFixedPoint 0 marks it as unscaled.
			mPosition = position;
			mSpeed = speed;
			mAngle = angle;
			mNbSats = nbStats;
			mFixedPoint = 0;
		}

		/// <summary>
		/// GPSMeasure constructor.
		/// </summary>
		/// <param name="position">GeoPoint.</param>
		/// <param name="speed">Current speed, zero is default.</param>
		/// <param name="angle">Angle at which the feature is heading, default is 360 degrees
		/// (or 32767 raw value, which means "undefined").</param>
		public GPSMeasure(GeoPoint position, ushort speed, short angle)
		{ 
			// The satellite count defaults to zero when it is not given.
			mPosition = position; 
			mSpeed = speed; 
			mAngle = angle; 
			mNbSats = 0;
			mFixedPoint = 0;
		}

		/// <summary>
		/// Minimal GPSMeasure constructor.
		/// </summary>
		/// <param name="position">GeoDblPoint.</param>
		/// <remarks>New GPS measurement is constructed using the passed value for
		/// the position with the remaining attributes initialized to default values:
        /// speed-zero, angle-undefined, number satellites-zero.</remarks>
		public GPSMeasure(GeoDblPoint position) 
		{
			mSpeed = 0;
			// 32767 is the "undefined" heading value, matching the protected constructor.
			mAngle = 32767;
			mNbSats = 0;
			mFixedPoint = CoordFixedPoint;
			// The value is truncated, not rounded, when scaled by 16.
			mPosition.x =  (int)(position.x * (1 << CoordFixedPoint));
			mPosition.y =  (int)(position.y * (1 << CoordFixedPoint));
		}

		/// <summary>
		/// Minimal GPSMeasure constructor.
		/// </summary>
		/// <param name="position">GeoPoint.</param>
		/// <remarks>New GPS measurement is constructed using the passed value for
		/// the position with the remaining attributes initialized to default values:
        /// speed-zero, angle-undefined, number satellites-zero.</remarks>
		public GPSMeasure(GeoPoint position) 
		{
 			mPosition = position; 
			mSpeed = 0; 
			mAngle = 32767; 
			mNbSats = 0; 
			mFixedPoint = 0;
		}

		/// <summary>
		/// Gets/Sets geographic position (in <see cref="GeoPoint"/>).
		/// </summary>
		public GeoPoint Position 
		{
			// Returns whole units. A fixed-point value is rounded half away from zero instead of
			// being truncated.
			get 
			{
				// Convert from fixed-point format.
				GeoPoint pos = mPosition;
				if (mFixedPoint != 0) 
				{
					// With mFixedPoint 4, half is 8, that is 0.5 in 1/16 units.
					int half = (1 << (mFixedPoint - 1));
					// Negative values are rounded on their absolute value so that the shift does
					// not round toward negative infinity. 25/16 = 1.5625 gives 2, and -25 gives
					// -2.
					pos.x = ( (pos.x < 0) ? -(((-pos.x) + half) >> mFixedPoint) :
						((pos.x + half) >> mFixedPoint) );
					pos.y = ( (pos.y < 0) ? -(((-pos.y) + half) >> mFixedPoint) :
						((pos.y + half) >> mFixedPoint) );
				} 
				return pos;
			} 

			// Storing a whole-unit point clears the fixed-point scale, so DblPosition will return
			// it unchanged.
			set 
			{
				mPosition = value;
				mFixedPoint = 0;
			} 
		}

		/// <summary>
		/// Gets/Sets geographic position (in <see cref="GeoDblPoint"/>).
		/// </summary>
		/// <remarks>Greater precision position values (upto 1/16th of a meter)
		/// are supported with this property.</remarks>
		public GeoDblPoint DblPosition 
		{
			get 
			{
				// The division below is on doubles, so the 1/16 fraction is kept: raw 160 gives
				// 10.0, raw 161 gives 10.0625.
				GeoDblPoint pos = new GeoDblPoint(mPosition.x, mPosition.y);
				if (mFixedPoint != 0) 
				{
					pos.x /= (1 << mFixedPoint);
					pos.y /= (1 << mFixedPoint);
				} 
				return pos;
			} 
			// Always switches the object to fixed-point storage, even if it held whole units
			// before.
			set 
			{ 
				mFixedPoint = CoordFixedPoint;
				// The shift uses the value just assigned to mFixedPoint, so that assignment must
				// come first. Coordinates beyond about ±134 million units do not fit in an int
				// after being scaled by 16.
				mPosition.x = (int)(value.x * (1 << mFixedPoint));
				mPosition.y = (int)(value.y * (1 << mFixedPoint));
			} 
		}

		/// <summary>
		/// Speed in km/h.
		/// </summary>
		public ushort Speed 
		{
			get 
			{ 
				return mSpeed;
			} 

			set 
			{ 
				mSpeed = value;
			} 
		}

		/// <summary>
		/// Angle in degrees.
		/// </summary>
		public short Angle 
		{
			get { return mAngle; } 
			set 
			{
				mAngle = value;
			} 
		}

		/// <summary>
		/// Number satellites used in calculation.
		/// </summary>
		public short NbSatellites 
		{
			// The ushort is cast to short for the public type. Values above 32767 come back
			// negative.
			get { return (short)mNbSats; } 
			set 
			{ 
				// A negative input is stored as its ushort bit pattern, so -1 becomes 65535.
				mNbSats = (ushort)value;
			} 
		}

		/// <summary>
		/// GPS measurement timestamp.
		/// </summary>
		/// <remarks>Currently this is unused.</remarks>
		public ValueType Timestamp 
		{
			get 
			{ 
				return mTimestamp; 
			} 
			set 
			{
				mTimestamp = value; 
			} 
		}

		/// <summary>
		/// Ignore Traffic Direction?
		/// </summary>
		public bool IgnoreTrafficDir 
		{
			// Marshalled as a one-byte boolean for callers from native code.
			[return: MarshalAsAttribute(UnmanagedType.U1)]
			get 
			{
				return mIgnoreTrafficDir; 
			} 

			set 
			{ 
				mIgnoreTrafficDir = value;
			} 
		}
	}

	/// <summary>
	/// This class serves as a container for a road's
	/// administrative area. A road's administrative area is
	/// made up of the region/area that the road resides in.
	/// </summary>
	/// <remarks>
	/// The administrative area hierarchy begins with a
	/// country (or nation) and may contain the sub-divisions
	/// of regions, place and street level (in ascending levels).
	/// A road with the following administrative area:
	/// <list>
	/// <item>State of Massachusetts</item>
	/// <item>City of Lowell</item>
	/// <item>Lowell-Chelmsford</item>
	/// <item>J-F-K Ave.</item>
	/// </list>
    /// would then be comprised of the single GeoAdminArea for the nation (USA),
    /// two for the region levels (State of Massachusetts & City of Lowell),
    /// two for the place levels (Lowell-Chelmsford and Lowell), and two for the
    /// street level (JFK Ave. and JFK Blvd.). The road range for a given WGS84
    /// position (relative to the road in question) would then be returned
    /// in a <see cref="GeoMapMatchedPoint"/> object.
    /// </remarks>
	public sealed class GeoAdminArea : ICloneable
	{
		/// <summary>
		/// Designation of the administrative area type
		/// </summary>
		private uint mClassID;
		/// <summary>
		/// Unique identifier for the administrative area
		/// </summary>
		private uint mKey;
		/// <summary>
		/// Name of the administrative area type
		/// </summary>
		private string mName;

		/// <summary>
		/// Designation of the administrative area type
		/// </summary>
		public uint ClassID { get { return mClassID; } }
		/// <summary>
		/// Unique identifier for the administrative area
		/// </summary>
		public uint Key { get { return mKey; } }
		/// <summary>
		/// Name of the administrative area type
		/// </summary>
		public string Name { get { return mName; } }

		/// <summary>
		/// Equality comparisor.
		/// </summary>
		/// <param name="obj">Object to compare to.</param>
		[return: MarshalAsAttribute(UnmanagedType.U1)]
		public override sealed bool Equals(Object obj) 
		{
			// Equality uses only ClassID and Key. Two areas with different names can still compare
			// equal.
			GeoAdminArea other = obj as GeoAdminArea;
			return (((object)other == null) ? false : ((this.mClassID == other.mClassID) && 
				(this.mKey == other.mKey)));
		}

		/// <summary>
		/// Equality operator
		/// </summary>
		/// <param name="a1">Left operand.</param>
		/// <param name="a2">Right operand.</param>
		[return: MarshalAsAttribute(UnmanagedType.U1)]
		public static bool operator ==(GeoAdminArea a1, GeoAdminArea a2) 
		{
			if (((object)a1 == null) || ((object)a2 == null))
				return ((object)a1 == (object)a2);
			// Compares the same fields as Equals, but reads them straight from both operands.
			return ((a1.mClassID == a2.mClassID) && (a1.mKey == a2.mKey))?true:false;
		}

		/// <summary>
		/// Non-equality operator
		/// </summary>
		/// <param name="a1">Left operand.</param>
		/// <param name="a2">Right operand.</param>
		[return: MarshalAsAttribute(UnmanagedType.U1)]
		public static bool operator !=(GeoAdminArea a1, GeoAdminArea a2) 
		{
			// Defined as the negation of ==, so the two operators cannot disagree.
			return !(a1 == a2)?true:false;
		}

		/// <summary>
		/// Used internally to transform a <see cref="GeoAdminArea"/> object
		/// into its text equivalent.
		/// </summary>
		public override sealed string ToString() 
		{
			return mName;
		}

		/// <summary>
		/// Admin area hashcode. Typically used as a key in indexed collections like <see cref="System.Collections.Hashtable"/>.
		/// </summary>
		public override sealed int GetHashCode() 
		{
			// Uses only the Key. This stays consistent with Equals, because equal areas always
			// share a Key.
			return (int)mKey;
		}


#region ICloneable Members
		/// <summary>
		/// Clone this administrative area object
		/// </summary>
		public Object Clone() 
		{
			// Strings are immutable, so sharing mName with the copy is enough.
			return new GeoAdminArea(mClassID, mKey, mName);
		}
#endregion

		/// <summary>
		/// Init from a community.
		/// </summary>
		/// <param name="classID">Admin area class type.</param>
		/// <param name="key">Unique identifier.</param>
		/// <param name="name">Admin area string name.</param>
		internal GeoAdminArea(uint classID, uint key, string name)
		{
			mClassID = classID;
			mKey = key;
			mName = name;
		}

		/// <summary>
		/// Default, invalid area constructor.
		/// </summary>
		internal GeoAdminArea() 
		{
			// A ClassID and Key of zero, with a null name, mark the area as invalid. ToString
			// returns null for it.
			mClassID = 0;
			mKey = 0;
			mName = null;
		}
	}

	/// <summary>
	/// This class serves as a container for a road's
	/// administrative path. A road's administrative path is
	/// made up of the <see cref="GeoAdminArea"/> hierarchy
	/// (see the #GeoAdminArea_desc description) that the road
	/// resides in.
	/// </summary>
	public sealed class GeoAdminPath : IList, ICloneable
	{
		/// <summary>
		/// Administrative areas in the path
		/// </summary>
		private GeoAdminArea[] mAreaList = new GeoAdminArea[0];

#region IList overrides
		/// <summary>
		/// Total number administrative areas comprising the path
		/// </summary>
		public Int32 Count 
		{
			get
			{
				// Starts as an empty array, so Count is 0 and never throws before any areas are
				// set.
				return mAreaList.Length;
			}
		}

		/// <summary>
		/// Is this collection thread-safe (synchronized)?
		/// </summary>
		public bool IsSynchronized 
		{ 
			[return: MarshalAsAttribute(UnmanagedType.U1)]
			get { return false; }
		}

		/// <summary>
		/// Synchronization object
		/// </summary>
		public object SyncRoot 
		{
			get { return this;}
		}

		/// <summary>
		/// Copy a portion of this path array an existing array
		/// (made using the traditional "at" syntax)
		/// </summary>
		public void CopyTo(Array array, Int32 index) 
		{
			// A multi-dimensional array is rejected with the same exception type as a null one.
			if ((array == null) || (array.Rank > 1))
				 throw new ArgumentNullException();
			
			// The whole path must fit starting at index. For a 5-slot array with 3 areas, index
			// can be at most 2.
			if ((index < 0) || (index >= array.Length) ||
			    (mAreaList.Length > (array.Length-index)))
			{
				 throw new ArgumentOutOfRangeException();
			}

			// Copies every area. The array slots after index+Count are left untouched.
			for (int i = 0; i < mAreaList.Length; i++)
				array.SetValue(mAreaList[i],index++);
		}


		/// <summary>
		/// GeoPath collection is always a fixed size because each and
		/// every location has an administrative hierarchy.
		/// </summary>
		public bool IsFixedSize 
		{
			[return: MarshalAsAttribute(UnmanagedType.U1)]
			get { return true; }
		}

		/// <summary>
		/// A collection of administrative areas is always read-only.
		/// </summary>
		public bool IsReadOnly 
		{
			[return: MarshalAsAttribute(UnmanagedType.U1)]
			get { return true; }
		}

		/// <summary>
		/// Administrative areas are addressable as a typical collection.
		/// </summary>
		/// <param name="index">Array index.</param>
		public object this[int index] 
		{
			get 
			{
				// Out-of-range indexes throw IndexOutOfRangeException from the array itself.
				return mAreaList[index];
			}

			set 
			{
				throw new NotSupportedException("GeoPath is read-only.");
			}
		}

		/// <summary>
		/// Administrative areas collection cannot be added to (read-only)
		/// </summary>
		public Int32 Add(Object value)
		{
			throw new NotSupportedException("GeoPath is read-only.");
		}

		/// <summary>
		/// Administrative areas collection is read-only.
		/// </summary>
		public void Clear()
		{
			throw new NotSupportedException("GeoPath is read-only.");
		}

		/// <summary>
		/// Evaluate whether or not administrative area is contained w/in path
		/// </summary>
		[return: MarshalAsAttribute(UnmanagedType.U1)]
		public bool Contains(Object value) 
		{
			GeoAdminArea area = null;
			area = value as GeoAdminArea;
			// Non-GeoAdminArea values, including null, are never found.
			if ((object)area != null) 
			{
				for (int i = 0; i < mAreaList.Length; i++) 
				{
					// Matches on ClassID and Key through the overloaded ==, not on reference
					// identity.
					if (area == mAreaList[i])
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Used internally to locate an administrative area within this path.
		/// </summary>
		/// <param name="value"></param>
		public int IndexOf(object value) 
		{
			GeoAdminArea area = null;
			area = value as GeoAdminArea;
			if ((object)area != null) 
			{
				for (int i = 0; i < mAreaList.Length; i++) 
				{
					// Returns the first match, so a repeated area reports its earliest position.
					if (area == mAreaList[i])
						return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Not supported operation for collection of administrative areas.
		/// </summary>
		public void Insert(Int32 index, Object value) 
		{
			throw new NotSupportedException("GeoPath is read-only.");
		}

		/// <summary>
		/// Not supported operation for collection of administrative areas.
		/// </summary>
		public void Remove(Object value) 
		{
			throw new NotSupportedException("GeoPath is read-only.");
		}

		/// <summary>
		/// Not supported operation for collection of administrative areas.
		/// </summary>
		public void RemoveAt(Int32 index) 
		{
			throw new NotSupportedException("GeoPath is read-only.");
		}

		/// <summary>
		/// Clone this administrative path object
		/// </summary>
		public Object Clone() 
		{
			// A shallow array copy. The clone holds the same GeoAdminArea instances, which expose
			// no setters.
			return new GeoAdminPath((GeoAdminArea[])mAreaList.Clone());
		}
#endregion

		/// <summary>
		/// Used internally to transform a <see cref="GeoAdminPath"/> object
		/// into its text equivalent. Each admin area is delimited with a '/' character.
		/// </summary>
		public override sealed string ToString() 
		{
			string value = null;

			// An empty path gives "", not null.
			value = "";
			for (int	i = 0; i < mAreaList.Length; i++) 
			{
				// The '/' goes between areas, not after the last one: A, B, C gives "A/B/C".
				if (i < (mAreaList.Length - 1))
					value += String.Format("{0}/",mAreaList[i].ToString());
				else 
					value += mAreaList[i].ToString();
			}

			return value;
		}

		/// <summary>
		/// Equality operator.
		/// </summary>
		[return: MarshalAsAttribute(UnmanagedType.U1)]
		public override sealed bool Equals(Object obj) 
		{
			GeoAdminPath path = null;
			path = obj as GeoAdminPath;
			// Paths of different lengths are never equal. The check runs before the element loop,
			// so the indexing below stays in bounds.
			if (path == null || this.mAreaList.Length != path.mAreaList.Length)
				return false;

			for (int i = 0; i < mAreaList.Length; i++) 
			{
				// Order matters. The same areas in a different sequence compare unequal.
				if (mAreaList[i] != path.mAreaList[i])
 					return false;
			}

			return true;
		}

		/// <summary>
		/// Used internally to iterate over an administrative path.
		/// </summary>
		public System.Collections.IEnumerator GetEnumerator() 
		{
			// Enumerates the internal array directly. Callers see the live elements, without
			// copies.
			return mAreaList.GetEnumerator();
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		internal GeoAdminPath() {}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="areaList">Array of administrative areas.</param>
		internal GeoAdminPath(GeoAdminArea[] areaList)
		{
			// Keeps the caller's array rather than a copy, so the caller must not change it
			// afterwards.
			mAreaList = areaList;
		}
	}

	// geoMapMatchedPoint
	/// <summary>
	/// Class representing the matched position of a map-matched point.
	/// </summary>
 	public sealed partial class GeoMapMatchedPoint: GeoRoadLocation
	{
		/// <summary>
		/// Road name for this map-matched point.
		/// </summary>
		internal string mRoadName;

		/// <summary>
		/// Road number (route number) for this map-matched point.
		/// </summary>
		internal string mRN;

		/// <summary>
		/// Postal code of the left side of the road.
		/// </summary>
		internal string mLPCode;

		/// <summary>
		/// Postal code of the right side of the road.
		/// </summary>
		internal string mRPCode;

		/// <summary>
		/// Left side administrative path.
		/// </summary>
		internal GeoAdminPath mLPath;

		/// <summary>
		/// Right side administrative path.
		/// </summary>
		internal GeoAdminPath mRPath;

		/// <summary>
		/// Underlying network data for this map-matched point.
		/// </summary>
		internal GeoNetworkData mNetData;

		/// <summary>
		/// Gets the road name represented by this map-matched point.
		/// </summary>
		public string RoadName 
		{
			get 
			{
				return mRoadName; 
			}
		}

		/// <summary>
		/// Gets the route number (road number) of the road
		/// represented by this map-matched point (without direction).
		/// </summary>
		public string RouteNumber 
		{
			get 
			{ 
				return mRN; 
			}
		}

		/// <summary>
		/// Gets the left-side's postal code of the road
		/// represented by this map-matched point.
		/// </summary>
		/// <remarks>Note that most often this will be the same as the right side's postal code.</remarks>
		public string LeftPostalCode 
		{
			get 
			{ 
				return mLPCode; 
			}
		}

		/// <summary>
		/// Gets the left-side's administrative path of the road
		/// represented by this map-matched point.
		/// </summary>
		public GeoAdminPath LeftAdminPath 
		{
			get 
			{
				return mLPath;
			} 
		}

		/// <summary>
		/// Gets the right-side's postal code of the road
		/// represented by this map-matched point.
		/// </summary>
		/// <remarks>Note that most often this will be the same as the left side's postal code.</remarks>
		public string RightPostalCode 
		{
			get 
			{ 
				return mRPCode; 
			}
		}

		/// <summary>
		/// Gets the right-side's administrative path of the road
		/// represented by this map-matched point.
		/// </summary>
		public GeoAdminPath RightAdminPath 
		{
			get 
			{
				return mRPath;
			}
		}

#region Private constructors/destructors
		/// <summary>
		/// Default constructor (used for new object creation from native calls). 
		/// Internal use only.
		/// </summary>
		private GeoMapMatchedPoint() {}
#endregion

#region IDisposable region
		/// <summary>
		/// Dispose method adhering to C# style "using()" support. Used internally.
		/// Call from the derived object's Dispose method.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override sealed void Dispose([MarshalAs(UnmanagedType.U1)] bool disposed) 
		{
			// Sealed here, so nothing derived can add to the disposal. Every path ends in the base
			// Dispose.
			if( disposed) 
			{
				try 
				{
				}
				finally 
				{
					// Dispose the base class.
					base.Dispose(true);
				}
			} 
			else 
			{
				base.Dispose(false);
			}
		}
#endregion		
	}
}
