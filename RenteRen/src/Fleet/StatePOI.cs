using System;
using System.Runtime.InteropServices;

namespace RenteRen.Fleet
{
	/// <summary>
	/// StatePOI et.al. are used to represent open/close, busy,
	/// restrictions, etc. It is up to the developer to define
	/// what the actual states might be and what their meaning is.
	/// </summary>
    /// <remarks>
    /// StatePOI dynamic record type is described in more 
    /// detail in the GALVAZA specification "Development Platform for SIVW",
    /// 3.28.2.28, DEOS 229.
    /// 
    /// Unlike the <see cref="DynamicPOI"/> class that defines
    /// an additional attribute code for handling the LABEL attribute
    /// (since its use is somewhat common across POI applications),
    /// the StatePOI and BusyPOI classes only use previously defined
    /// attribute codes (GUID) and thus do not define any new codes.
    /// There are, likewise, no shortcuts for handling attributes
    /// common to these classes.
    /// <para>
    /// Note that an undefined state, the special state zero, is used
    /// to denote any state other than the defined state settings;
    /// use of the state zero on other than a <see cref="DynamicForm"/>
    /// record or use of any other non-zero value than are defined
    /// on this object will result in an <see cref="ArgumentException"/>
    /// being thrown.
    /// </para>
    /// </remarks>
	public class StatePOI : DynamicPOI 
	{
		/// <summary>
		/// STATE_ATTCODE is the attribute code for the state attribute
		/// of a <see cref="StatePOI"/> dynamic record.
		/// </summary>
		public const ushort STATE_ATTCODE = 3;
		/// <summary>
		/// UNDEFINED_STATE is used as a state "escape," allowing any
		/// defined enumeration type to be used as a state value. Any
		/// non-zero state enumerations are meaningful only to their
		/// interpreters. The state is character type data and so any
		/// C runtime type that supports comparisons, such as <see cref="Enum"/>,
		/// may be used for the actual state.
		/// </summary>
		/// <remarks>
		/// This value is defined for all dynamic records since
		/// we do not distinguish between these at the public
		/// client layer.
		/// </remarks>
		public const byte UNDEFINED_STATE = 0;

		/// <summary>
		/// Re-implementation of <see cref="DynamicForm"/>.SetAttribute() function.
		/// <seealso cref="DynamicForm.SetAttribute(Attribute, bool)"/>
		/// </summary>
		/// <returns><b>false</b> on failure, <b>true</b> on success</returns>
		/// <param name="att">Attribute to be added to the dynamic record.</param>
		/// <remarks>Typically use from a public client layer</remarks>
		/// <exception cref="ArgumentException">The <b>att</b> attribute is invalid for Dynamic Form record.</exception>
		[return: MarshalAsAttribute(UnmanagedType.U1)]
		public override bool SetAttribute(Attribute att) 
	    {
			// Forwards with false, so this override always uses the two-argument overload with
			// that flag and never takes a caller's choice.
			return SetAttribute(att, false);
		}

#region IDisposable region
		/// <summary>
		/// Dispose method adhering to C# style "using()" support. The call to Dispose(true)
		/// should be added to StatePOI derived types.
		/// </summary>
		/// <param name="disposed">True if the object is to be disposed, false otherwise.</param>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override unsafe void Dispose(bool disposed) 
		{
			// Both branches end in the base Dispose. Types derived from StatePOI should keep that
			// chain when they add their own cleanup.
			if( disposed) 
			{
				// Cleanup added here must not keep the finally block from running, because the
				// finally block is what releases the base class.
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

#region (Private) Constructors

		/// <summary>
		/// Default constructor is never invoked directly from a client level.
		/// </summary>
		private unsafe StatePOI() : base(null) {}
#endregion

#region Internal Constructors
		/// <summary>
		/// The native StatePOI pointer is cast to the POI base type, because the DynamicPOI chain
		/// takes a CBDynamicPOI pointer.
		/// </summary>
		internal unsafe StatePOI(CBStatePOI *dynForm) : base((CBDynamicPOI*)dynForm) {}
#endregion
	}

	/// <summary>
	/// The dynamic form record encompassing polyline geometries
	/// </summary>
	/// <remarks>
    /// A DynamicPolyline is composite of a <see cref="Polyline"/>
    /// geometry and any number of dynamic attribute codes. Although
	/// currently the only geometric representation is the polyline,
	/// other spatial traits could be devised and used as the basis
	/// for class derivation.
    /// <para>
    /// The <see cref="ClassID"/> attribute value is used to specify
    /// the type of polyline geometry this dynamic record encompasses.
    /// Allowable values are:
    /// <list type="table">
    /// <listheader><term>Value</term><description>Description</description></listheader>
    /// <item><term>1</term><description>Unknown Polyline</description></item>
    /// <item><term>2</term><description>Gates</description></item>
    /// <item><term>3</term><description>Border Crossings</description></item>
    /// <item><term>4</term><description>Area Separator</description></item>
    /// </list>
    /// Note that the <see cref="DynamicForm"/> and its derivatives don't allow use
    /// of the ClassID attribute (code). An <see cref="ArgumentException"/> will be
    /// thrown upon any attempt to do so.
    /// </para>
    /// </remarks>
	public class DynamicPolyline : DynamicForm
	{
#region IDisposable region
		/// <summary>
		/// Dispose method adhering to C# style "using()" support. The call to Dispose(true) 
		/// should be added to DynamicPolyline derived types.
		/// </summary>
		/// <param name="disposed">True if the object is to be disposed, false otherwise.</param>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override unsafe void Dispose(bool disposed) 
		{
			// Whether the call is explicit or from a finalizer, the base class always receives the
			// same flag that was passed in.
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

#region (Private) constructors
		/// <summary>
		/// Default constructor.
		/// </summary>
		private unsafe DynamicPolyline(): base(null) {}
#endregion

#region Internal constructors
		/// <summary>
		/// The polyline pointer goes straight to the DynamicForm base, so this type adds no native
		/// state of its own between the two.
		/// </summary>
		internal unsafe DynamicPolyline(CBPolyline *dynForm) : base((CBDynamicForm *)dynForm) {} 
#endregion
	}

	/// <summary>
	/// The SecurityZone class defines the dynamic record that is used to encompass and define
	/// a security zone.
	/// </summary>
	/// <remarks>
	/// SecurityZone dynamic record type is described in more detail in the GALVAZA specification
	/// "Development Platform for SIVW", 3.28.2.22, DEOS 223.
	/// </remarks>
	public class SecurityZone : DynamicForm 
	{
#region IDisposable region
		/// <summary>
		/// Dispose method adhering to C# style "using()" support. The call to Dispose(true) should be added to SecurityZone
		/// derived types"
		/// </summary>
		/// <param name="disposed">True if the object is to be disposed, false otherwise.</param>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override unsafe void Dispose(bool disposed) 
		{
			// Both branches forward to the base Dispose, so SecurityZone itself holds nothing that
			// needs releasing.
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

#region (Private) Constructors
		/// <summary>
		/// Default constructor.
		/// </summary>
		private unsafe SecurityZone(): base(null) {}
#endregion

#region Internal Constructors
		/// <summary>
		/// The security zone pointer is cast to the generic dynamic form pointer that the base
		/// constructor expects.
		/// </summary>
		internal unsafe SecurityZone(CBSecurityZone* dynForm): base((CBDynamicForm*)dynForm) {}
#endregion
	}
}
