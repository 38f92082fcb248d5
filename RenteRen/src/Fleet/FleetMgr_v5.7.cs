/*
 * Manages fleet objects on a native fleet manager: state categories, state POIs, security zones
 * and route forms. The overloads here only supply default trailing arguments and forward to fuller
 * overloads. Disposal releases the native manager through Clean_Up.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;

using RenteRen.Routing;
using RenteRen.Geocoding;
using RenteRen.Rendering;

using ColorAdapter = System.Drawing.Color;


namespace RenteRen.Fleet
{
	public sealed partial class FleetMgr : IDisposable
	{
		// Private work elements ready for cleanup
		private unsafe CBFleetMgr* mFleetMgr;
		private SVSMgr mSVSMgr;

		protected unsafe FleetMgr()
		{
			mFleetMgr = null;
			mSVSMgr = null;
		}

		public SVSMgr SVSManager
		{
			get { return mSVSMgr; }
		}

		public short AddState(uint category, byte stateCode, string fileName)
		{
			// Omitting the color forwards Color.Empty; likewise CreateStatePOI defaults its byte
			// to 0, CreateSecurityZone its last argument to 0 and CreateRoute its flag to true.
			return AddState(category, stateCode, fileName, ColorAdapter.Empty);
		}
	
		public StatePOI CreateStatePOI(uint category, GeoPoint position)
		{
			return this.CreateStatePOI(category, position, (byte)0);
		}

		public SecurityZone CreateSecurityZone(uint classID, GeoPoint[] points, ushort distance, Color color)
		{
			return this.CreateSecurityZone(classID, points, distance, color, 0);
		}
		
		public RouteForm CreateRoute(uint classID, Route rte)
		{
			return this.CreateRoute(classID, rte, true);
		}

		internal unsafe CBFleetMgr* getNativeFleetMgr()
		{
			return mFleetMgr;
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
}
