/*
 * Wraps a native clip-zone pointer, reports whether it is a plain rectangle and frees it on
 * Dispose.
 */
using System;

namespace RenteRen
{
	unsafe public class ClipZone : IDisposable
	{
		internal CBClipZone* mClipZone;
	  
		#region Properties
		public bool IsRectangle
		{
			get
			{
				return ((mClipZone != null) && (JALMEVIK.ClipZone_IsRectangle(mClipZone) != 0));
			}
		}
		#endregion

    #region Dispose related
		private void InternalDispose()
		{
			// Nulling the pointer after freeing makes repeated Dispose calls harmless and makes
			// IsRectangle return false afterwards.
			if (mClipZone != null)
				JALMEVIK.ClipZone_Free(mClipZone);
			mClipZone = null;
		}
    protected virtual void Dispose(bool disposing)
		{
			if (disposing)
				InternalDispose();
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
    #endregion
	}
}
