/*
 * Wraps a native geocoder and describes single point-of-interest search hits. GeoDecoder holds a
 * native decoder pointer, an SVSMgr reference and a language handle. Its protected constructor
 * leaves all three empty, and Clean_Up releases them on disposal. POISearchItem is a plain result
 * record: its fields are filled internally and read through properties. Disposing it only disposes
 * the held SVSPoint.
 */
using System;
using System.Runtime.InteropServices;

using RenteRen.Fleet;
using RenteRen.Routing;

namespace RenteRen.Geocoding
{
	public sealed partial class GeoDecoder : IDisposable
	{
		// Private work stuff
		private SVSMgr mSVSMgr;							// when we create this object, we take a *reference* to the SVSMgr
		private unsafe CBGeoDecoder* mGeoDecoder;
		private IntPtr mLang;

		protected unsafe GeoDecoder() 
		{
			mSVSMgr = null;
			mGeoDecoder = null;
			mLang = IntPtr.Zero;
	}

		internal unsafe CBGeoDecoder* getNativeGeoDecoder() 
		{
			return mGeoDecoder; 
		}

		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool inDisposing)
		{
			if (inDisposing)
			{
				Clean_Up();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		
	}

	   
    public class POISearchItem : IDisposable
    {
        internal int mFormIdx;
        internal uint mSegIdx;
        internal GeoRoadLocation.RoadSide mSide;
        internal uint mClassID;
        internal SVSPoint mPoint;
	    internal GeoDblPoint mMatchedPos;

        public uint ClassID
        {
            get
            {
				return mClassID;
			}
        }
        public SVSPoint Point
        {
            get
            {
				return mPoint;
			}
        }
		public GeoRoadLocation.RoadSide Side
        {
            get
            {
	            return mSide;
            }
        }
        public int FormIndex
        {
            get
            {
	            return mFormIdx;
            }
        }
        public uint SegmentIndex
        {
            get
            {
	            return mSegIdx;
            }
        }
        public GeoDblPoint MatchedPosition
        {
            get
            {
	            return mMatchedPos;
            }
        }
        
		// Local private cleanup stuff
		private void Clean_Up()
		{
			// Point is null on an item that was never filled, so it is checked before disposing.
			if (mPoint != null)
			{
				mPoint.Dispose();
			}
		}
		
		/// <summary>
		/// Starts as an empty hit: zero indexes and class ID, Middle side and no point, while
		/// mMatchedPos keeps its field default.
		/// </summary>
		internal POISearchItem()
		{
			mFormIdx = 0;
			mSegIdx = 0;
			mSide = GeoRoadLocation.RoadSide.Middle;
			mClassID = 0;
			mPoint = null;
		}
		
		
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool inDisposing)
		{
			if (inDisposing)
			{
				Clean_Up();
			}
		}

		// public callable version
		public void Dispose()
		{
			// Dispose(true) is what runs Clean_Up, and the virtual overload lets a subclass add
			// its own cleanup.
			Dispose(true);
			// Suppress garbage collection request on this object
			GC.SuppressFinalize(this);
		}
	}

}
