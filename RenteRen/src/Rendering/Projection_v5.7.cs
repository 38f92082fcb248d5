/*
 * Base wrapper for a native map projection, meant for derived classes. One constructor adopts an
 * already built native projection, and the other leaves the pointer null for later setup. Both
 * constructors leave mInit false, and Initialized reports that flag. Disposal releases the
 * projection through Clean_Up.
 */
using System;
using System.Runtime.InteropServices;


namespace RenteRen.Rendering
{
	public partial class Projection : IDisposable
	{
		private bool mInit;			// alloc'd but not initialized
		private unsafe CBProjection* mProj;

		// PUBLIC projection types
		public enum Type
		{
			Undefined,
			Orthographic,
			WGS84,
			SphericalMercator
		}
		
		// Derived class protected arglist constructor with pre-built projection
		// e.g. Mercator_Projection and Geographic_Projection
		protected unsafe Projection(CBProjection * proj)
		{ 
			mInit = false; mProj = proj; 
		}

		// Dervied class constructor with later initialisation expected
		// e.g. class Orthographic_Projection
		protected unsafe Projection()
		{
			mInit = false; 
			mProj = null;
		}
		
		public bool Initialized
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return mInit;
			}
		}

	
		protected unsafe CBProjection * getNativeObject()
		{
			// Returns null for an instance built with the parameterless constructor unless the
			// pointer is set later.
			return mProj; 
		}
		
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool inDisposing)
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
