/*
 * Holds a pointer to a native block of form parameters with its element count, and compares two
 * identifiers byte for byte.
 */
using System;

namespace RenteRen
{
	unsafe public partial class ObjectID : IDisposable
	{
		internal TB_FORM_PARAMETERS* mFormParams;
		internal uint mNbFormParams;

		#region Properties
		public bool IsValid
		{ 
			get
			{
				return (mFormParams != null);
			}
		}
		public uint Count
		{
			get
			{
				return mNbFormParams;
			}
		}
		#endregion

		#region Object related
		override public bool Equals(object obj)
		{
			ObjectID objId = null;

			objId = obj as ObjectID;
			// Equal only when both pointers are set, the counts match and memcmp finds identical
			// bytes over count times the struct size, so an empty identifier equals nothing, not
			// even itself.
			return ((objId != null) && (objId.mFormParams != null) && (mFormParams != null)
				&& (objId.mNbFormParams == this.mNbFormParams)
				&& (JALMEVIK.memcmp(objId.mFormParams, this.mFormParams, this.mNbFormParams * sizeof(TB_FORM_PARAMETERS)) == 0));
		}
		#endregion
		
		#region Constructor
		internal ObjectID(TB_FORM_PARAMETERS* formParams, uint nbFormParams)
		{
			// The given pointer is stored as it is, so this object and the caller refer to the
			// same native memory.
			mFormParams = formParams;
			mNbFormParams = nbFormParams;
		}

		internal ObjectID()
		{
			mFormParams = null;
			mNbFormParams = 0;
		}
		#endregion

    #region Dispose related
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
