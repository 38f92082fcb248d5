/*
 * Exposes a native route sheet as a read-only, indexed list of route instructions and deletes the
 * native sheet on disposal. Count and the indexer read only the managed instruction array, while
 * disposal only touches the native pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace RenteRen.Routing
{
	public sealed partial class RouteSheet : IDisposable
	{
		public enum Verbosity
		{
			Low,
			Medium,
			High
		};

		private unsafe CBRouteSheet* mRS;
		private RouteInstruction[] mInstructions;

		public int Count
		{
			get
			{
				return mInstructions.Length;
			}
		}

		[System.Runtime.CompilerServices.IndexerName("Instruction")]
		public RouteInstruction this[int index]
		{
			get
			{
				// An out-of-range index raises IndexOutOfRangeException, so on an empty sheet
				// every index fails.
				if (index < 0 || index >= mInstructions.Length)
					throw new IndexOutOfRangeException();

				return mInstructions[index];
			}
		}


		//
		// Internal function based on Dipose()
		//
		private unsafe void Clean_Up_Global()
		{
			if (mRS != null)
			{
				CBRouteSheetDelete(mRS);
				mRS = null;
			}
		}
		
		//
		// Protected stuff
		//
		
		internal unsafe RouteSheet()
		{
			mRS = null;
			// An empty array rather than null keeps Count at 0 before any instructions exist.
			mInstructions = new RouteInstruction[0];
		}

		internal unsafe CBRouteSheet* getNativeRS()
		{
			return mRS;
		}

		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool inDisposing)
		{
			if (inDisposing)
			{
				Clean_Up_Global();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

	}

}
