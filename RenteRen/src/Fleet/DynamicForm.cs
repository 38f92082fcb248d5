/*
 * Wraps a native dynamic form object whose attributes are keyed by 16-bit codes. The one-argument
 * GetAttribute, the parameterless GetAttributes and the one-argument SetAttribute all pass false
 * to fuller overloads, so each pair shares one implementation. Library code sets and reads the
 * native pointer through internal accessors. Dispose leaves the native object alone, because
 * reallyDispose has an empty body.
 */
using System;

namespace RenteRen.Fleet
{


  //==================================================
  /// <summary>
  /// DynamicForm 
  /// </summary>
  public partial class DynamicForm : IDisposable
  {
    /// <summary>
    /// Starts null in the constructor. Library code assigns it afterwards with setNativeDynForm.
    /// </summary>
    internal unsafe CBDynamicForm* mDynForm;
    //--------------------------------------------------------------------
    // Get Attribute from read only model (doesn't exist)
    //--------------------------------------------------------------------
    /// <summary>Returns the attribute for the specified code</summary>
    public Attribute GetAttribute(ushort attCode)
    {
      // Forwards false as the second argument, which the comment above ties to the read-only
      // model.
      return GetAttribute(attCode, false);
    }
    /// <summary>Returns all the attributes of this object</summary>
    public Attribute[] GetAttributes()
    {
      return GetAttributes(false);
    }
    //--------------------------------------------------------------------
    // return true if attribute is successfully associated with this DynamicForm
    //--------------------------------------------------------------------
    /// <summary>Sets a new attribute for this object without copying it</summary>
    public virtual bool SetAttribute(Attribute att)
    {
      // Virtual, so a subclass can change how attributes are attached. The base version only
      // forwards false to the two-argument overload.
      return SetAttribute(att, false);
    }
    //--------------------------------------------------
    private void reallyDispose()
    {
    }
    //--------------------------------------------------
    internal unsafe DynamicForm() 
	  {
      // A new form has no native object. It stays unusable until setNativeDynForm supplies one.
      mDynForm = null;
	  }
    //--------------------------------------------------
    // called by DB, user cannot use this method !
    //--------------------------------------------------
    internal unsafe CBDynamicForm *getNativeDynForm()
    {
      return mDynForm;
    }
    //--------------------------------------------------
    // called by DB, user cannot use this method !
    //--------------------------------------------------
    internal unsafe void setNativeDynForm(CBDynamicForm *dynForm)
    {
      // Overwrites the pointer without freeing the previous native object, and Dispose does not
      // free either one.
      mDynForm = dynForm;
    }
    //--------------------------------------------------
    /// <summary>
    /// Method to free allocated resources
    /// </summary>
    //--------------------------------------------------
    protected virtual void Dispose( bool disposing )
    {
      // Cleanup runs only when disposing is true, and the reallyDispose it calls has an empty
      // body.
      if( disposing )
      {
        //dispose managed resources here ....
        reallyDispose();
      }
    }
    //--------------------------------------------------
    // IDisposable interface implementation
    //--------------------------------------------------
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize( this );
    }
  }//DynamicForm
}//namespace RenteRen.Fleet
