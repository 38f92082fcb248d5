/*
 * Abstract base for shape wrappers that holds a native form pointer and an ownership flag. The
 * public Create and GetAttributes pass fixed flags, true and false, to their overloads.
 */
using System;

namespace RenteRen
{
  unsafe abstract public partial class SVSForm : IDisposable, System.ICloneable
  {
		internal bool mOwned;
    internal CBForm* mForm;

		#region Properties
		public bool Owned
		{
			get
			{
				return mOwned;
			}
		}
		#endregion

		/// <summary>
		/// Members are listed out of numeric order, so code that depends on the numbers must use
		/// these exact values and not the declaration position.
		/// </summary>
		public enum Type
		{
      Abstract = 0,
			Point = 8,
			Polyline = 6,
			Complex = 5,
			Arc = 7,
			Rectangle = 2,
			Polygon = 1,
			Ellipse = 3,
			Circle = 4
		};

		#region Creator
		public static SVSForm[] Create(ObjectID objID)
		{
			return Create(objID, true);
		}
		#endregion

		public abstract SVSForm Clone(bool copyAttributes);
		public abstract object Clone();

		#region Attribute
		public Attribute[] GetAttributes()
		{
			return GetAttributes(false);
		}
		#endregion

    #region Constructor 
    /// <summary>
    /// Owned reports the flag passed here. The parameterless constructor leaves no native form and
    /// sets Owned to false.
    /// </summary>
    internal SVSForm(CBForm* form, bool owned)
    {
			mOwned = owned;
      mForm = form;
    }

		internal SVSForm()
    {
			mOwned = false;
      mForm = null;
    }
    internal CBForm* getNativeObject()
    {
      return mForm;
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
