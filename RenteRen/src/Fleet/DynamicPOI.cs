using System;

namespace RenteRen.Fleet
{
	/// <summary>
	/// The DynamicPOI class is the base class for all POI
	/// Dynamic Forms. It is implicit that these forms define
	/// <see cref="Feature Points"/> and should not be instantiated
	/// without deriving from it. Although not all derived classes
	/// will necessarily create new attribute codes, DynamicPOI
	/// does, the LABEL, in code GALVAZA_GUID. This label is
	/// useful for annotating display markers.
    /// </summary>
    /// <remarks>
    /// The attributes of a DynamicPOI must be of these types:
    /// <list type="bullet">
    /// <item><description>Text</description></item>
    /// <item><description>Integer</description></item>
    /// </list>
    /// </remarks>
	public partial class DynamicPOI: DynamicForm
	{
		/// <summary>
		/// Gets/sets the LABEL attribute value 
		/// </summary>
		/// <remarks>This is a shortcut to handle this common attribute</remarks>
		public new String Label
		{
			// Writes through the shared label helper; false is passed the same way in both
			// accessors.
			set { SetLabel(value,false); }
			get { return GetLabel(false); }
		}

		// required private constructor
		private unsafe DynamicPOI(): base(null) { } 

#region IDisposable region
		/// <summary>
		/// Dispose method adhering to C# style "using()" support. The call to Dispose(true) should be added to DynamicPOI
		/// derived types.
		/// </summary>
		/// <param name="disposed">True if the object is to be disposed, false otherwise.</param>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override unsafe void Dispose(bool disposed) 
		{
			// Either branch ends by disposing the base class, so base cleanup runs whether this
			// call comes from Dispose or from a finalizer.
			if( disposed) 
			{
				// The base disposal sits in a finally block, so it still runs if code added to the
				// try block throws.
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
