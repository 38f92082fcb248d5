/*
 * Lets native callbacks reach managed filter and comparer objects. Each proxy allocates a GCHandle
 * to the managed object it is given and exposes that handle as an IntPtr, which native code passes
 * back later as user data. The callback methods turn the IntPtr back into a GCHandle, read its
 * Target and call Accept or Compare. The handle keeps the managed object alive until Dispose frees
 * it, so a proxy must stay undisposed for as long as native code may call back with its handle.
 * FindAttributeProxyData holds two handles and FindAttributeProxyCbks holds a handle to that data
 * object, so class filtering there takes two lookups.
 */
#pragma warning disable 1591

namespace RenteRen
{

using System;
using System.Runtime.InteropServices;


  //===========================================================================
  internal class SVSFilterProxyCbk : IDisposable
  {
    /// <summary>
    /// A normal handle, not a pinned one, to the SVSFilter. The object may move in memory but is
    /// not collected while the handle is allocated, and the field is IntPtr.Zero after Dispose.
    /// </summary>
    internal IntPtr mHandle;
    
    public SVSFilterProxyCbk(SVSFilter svsFilter)
    {
      // Allocated in the constructor, so the filter stays reachable from the moment the proxy
      // exists until releaseResources frees the handle.
      mHandle = (IntPtr)GCHandle.Alloc(svsFilter);
    }
    //-------------------------------------------------------
    private void releaseResources()
    {
      // The zero check followed by clearing the field means repeated Dispose calls free the handle
      // only once; freeing the same GCHandle twice is not allowed.
      if ( mHandle != IntPtr.Zero ) 
      {
      GCHandle gch = (GCHandle)mHandle;
      gch.Free();
      mHandle = IntPtr.Zero;
      }
    }

    //-------------------------------------------------------
    public IntPtr GetSafeHandle()
    {
      // Returns the value native code must get back as user data. After Dispose this is
      // IntPtr.Zero.
      return mHandle;
    }
    //----------------------------------------------
    // Method Used to free allocated resources 
    //----------------------------------------------
    protected virtual void Dispose(bool disposing)
    {
      // The handle is freed only when disposing is true.
      if (disposing)
      {
        releaseResources();
      }
    }
    //--------------------------------------------------
    // IDisposable interface implementation
    //--------------------------------------------------
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  };


  //===========================================================================
  internal class ClassIDFilterProxyCbk : IDisposable
  {
    /// <summary>
    /// Handle to the ClassIDFilter. It is IntPtr.Zero once Dispose has run.
    /// </summary>
    internal IntPtr mHandle;
    
    public ClassIDFilterProxyCbk(ClassIDFilter classIDFilter)
    {
      // Allocated in the constructor, so the filter stays reachable until Dispose frees the
      // handle.
      mHandle = (IntPtr)GCHandle.Alloc(classIDFilter);
    }
    //-------------------------------------------------------
    private void releaseResources()
    {
      // Same free-once rule as the other proxies: free the handle, then clear the field so a later
      // Dispose skips it.
      if ( mHandle != IntPtr.Zero ) 
      {
      GCHandle gch = (GCHandle)mHandle;
      gch.Free();
      mHandle = IntPtr.Zero;
      }
    }

    //-------------------------------------------------------
    public IntPtr GetSafeHandle()
    {
      // Returns the value to pass to native code as the user data that ClassIDCbk expects.
      return mHandle;
    }
    //-------------------------------------------------------
    public bool ClassIDCbk(uint inClassID, IntPtr inUserData)
    {
      // This callback ignores the proxy's own mHandle and works only from inUserData. The filter
      // that runs is whichever one native code passes back.
      ClassIDFilter classIDFilter = null;
      // inUserData must be a handle that is still allocated, normally from GetSafeHandle.
      // IntPtr.Zero makes this cast throw.
      GCHandle handle = (GCHandle)inUserData;
      // If the target is not a ClassIDFilter, the as-cast leaves the local null and the Accept
      // call below throws NullReferenceException.
      classIDFilter = handle.Target as ClassIDFilter;
      // The filter's bool goes back to native code unchanged.
      return classIDFilter.Accept(inClassID);
    }
    //----------------------------------------------
    // Method Used to free allocated resources 
    //----------------------------------------------
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        releaseResources();
      }
    }
    //--------------------------------------------------
    // IDisposable interface implementation
    //--------------------------------------------------
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  };//ClassIDFilterProxyCbk

  //===========================================================================
  internal class ClassIDAndFormFilterProxyCbk : IDisposable
  {
    /// <summary>
    /// Handle to the ClassIDAndFormFilter. It is IntPtr.Zero once Dispose has run.
    /// </summary>
    internal IntPtr mHandle;
    
    public ClassIDAndFormFilterProxyCbk(ClassIDAndFormFilter classIDAndFormFilter)
    {
      mHandle = (IntPtr)GCHandle.Alloc(classIDAndFormFilter);
    }
    //-------------------------------------------------------
    private void releaseResources()
    {
      // Frees the handle once and then clears the field, so a second Dispose does nothing.
      if ( mHandle != IntPtr.Zero ) 
      {
      GCHandle gch = (GCHandle)mHandle;
      gch.Free();
      mHandle = IntPtr.Zero;
      }
    }

    //-------------------------------------------------------
    public IntPtr GetSafeHandle()
    {
      // The value native code must pass back as inUserData to ClassIDAndFormCbk.
      return mHandle;
    }
    //-------------------------------------------------------
    public bool ClassIDAndFormCbk(IntPtr inUserData, uint inClassID, byte geoType)
    {
      // Unlike the other callbacks, the user data comes first here, ahead of the class ID and form
      // type, so the native side must use this parameter order.
      ClassIDAndFormFilter classIDAndFormFilter = null;
      // The pointer must be a handle that is still allocated and whose target is a
      // ClassIDAndFormFilter. Otherwise the cast throws, or the local is null and Accept throws.
      GCHandle handle = (GCHandle)inUserData;
      classIDAndFormFilter = handle.Target as ClassIDAndFormFilter;
      // The byte is cast directly to SVSForm.Type. A value that matches no member reaches Accept
      // as an unnamed enum value.
      return classIDAndFormFilter.Accept(inClassID, (RenteRen.SVSForm.Type) geoType);
    }
    //----------------------------------------------
    // Method Used to free allocated resources 
    //----------------------------------------------
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        releaseResources();
      }
    }
    //--------------------------------------------------
    // IDisposable interface implementation
    //--------------------------------------------------
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  };//ClassIDAndFormFilterProxyCbk

  //===========================================================================
  internal class AttributeFilterProxyCbk : IDisposable
  {
    /// <summary>
    /// Handle to the AttributeFilter. It is IntPtr.Zero once Dispose has run.
    /// </summary>
    internal IntPtr mHandle;
    
    public AttributeFilterProxyCbk(AttributeFilter attributeFilter)
    {
      mHandle = (IntPtr)GCHandle.Alloc(attributeFilter);
    }
    //-------------------------------------------------------
    private void releaseResources()
    {
      // Frees the handle once and then clears the field, so a second Dispose does nothing.
      if ( mHandle != IntPtr.Zero ) 
      {
      GCHandle gch = (GCHandle)mHandle;
      gch.Free();
      mHandle = IntPtr.Zero;
      }
    }

    //-------------------------------------------------------
    public IntPtr GetSafeHandle()
    {
      // The value native code must pass back as inUserData to AttributeCbk.
      return mHandle;
    }
    //-------------------------------------------------------
    public bool AttributeCbk(ushort inAttCode, IntPtr inUserData)
    {
      // Attribute codes arrive as 16-bit ushort values, the same width that
      // DynamicForm.GetAttribute takes.
      AttributeFilter attributeFilter = null;
      // inUserData must be a handle that is still allocated and whose target is an
      // AttributeFilter. A wrong target leaves the local null, and Accept then throws.
      GCHandle handle = (GCHandle)inUserData;
      attributeFilter = handle.Target as AttributeFilter;
      return attributeFilter.Accept(inAttCode);
    }
    //----------------------------------------------
    // Method Used to free allocated resources 
    //----------------------------------------------
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        releaseResources();
      }
    }
    //--------------------------------------------------
    // IDisposable interface implementation
    //--------------------------------------------------
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  };//AttributeFilterProxyCbk

  //===========================================================================
  internal class ClassIDComparerProxyCbk : IDisposable
  {
    /// <summary>
    /// Handle to the ClassIDComparer. It is IntPtr.Zero once Dispose has run.
    /// </summary>
    internal IntPtr mHandle;
    
    public ClassIDComparerProxyCbk(ClassIDComparer comparer)
    {
      mHandle = (IntPtr)GCHandle.Alloc(comparer);
    }
    //-------------------------------------------------------
    private void releaseResources()
    {
      // Frees the handle once and then clears the field, so a second Dispose does nothing.
      if ( mHandle != IntPtr.Zero ) 
      {
      GCHandle gch = (GCHandle)mHandle;
      gch.Free();
      mHandle = IntPtr.Zero;
      }
    }

    //-------------------------------------------------------
    public IntPtr GetSafeHandle()
    {
      // The value native code must pass back as inUserData to CompareCbk.
      return mHandle;
    }
    //-------------------------------------------------------
    public int CompareCbk(uint classID1, uint classID2, IntPtr inUserData)
    {
      // The user data comes last, after the two class IDs being compared.
      ClassIDComparer comparer = null;
      GCHandle handle = (GCHandle)inUserData;
      comparer = handle.Target as ClassIDComparer;
      // The comparer's int goes back to native code unchanged, so its sign carries the order of
      // classID1 and classID2.
      return comparer.Compare(classID1, classID2);
    }
    //----------------------------------------------
    // Method Used to free allocated resources 
    //----------------------------------------------
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        releaseResources();
      }
    }
    //--------------------------------------------------
    // IDisposable interface implementation
    //--------------------------------------------------
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  };//ClassIDComparerProxyCbk

 //===========================================================================
  internal class FindAttributeProxyData : IDisposable
  {
    /// <summary>
    /// Handle to the ClassIDFilter. FindAttributeProxyCbks.ClassIDCbk reads it back.
    /// </summary>
    internal IntPtr mClassHandle;
    /// <summary>
    /// Handle to the MatchAttributeFilter, exposed through GetSafeAttHandle.
    /// </summary>
    internal IntPtr mAttHandle;

    public FindAttributeProxyData(ClassIDFilter classIDFilter, MatchAttributeFilter matchAttributeFilter)
    {
      // Both handles are allocated here and freed together by Dispose, so the two filters stay
      // alive for the same span.
      mClassHandle = (IntPtr)GCHandle.Alloc(classIDFilter);
      mAttHandle = (IntPtr)GCHandle.Alloc(matchAttributeFilter);
    }
    //-------------------------------------------------------
    private void releaseResources()
    {
      // Each handle is freed and zeroed on its own, so a second Dispose skips both, and one zero
      // field does not stop the other handle from being freed.
      if ( mClassHandle != IntPtr.Zero ) 
      {
      GCHandle gch = (GCHandle)mClassHandle;
      gch.Free();
      mClassHandle = IntPtr.Zero;
      }
      if ( mAttHandle != IntPtr.Zero ) 
      {
      GCHandle gch = (GCHandle)mAttHandle;
      gch.Free();
      mAttHandle = IntPtr.Zero;
      }
    }

    //-------------------------------------------------------
    public IntPtr GetSafeClassHandle()
    {
      // Returns IntPtr.Zero after Dispose. FindAttributeProxyCbks depends on this value still
      // being allocated while its callback can run.
      return mClassHandle;
    }
    public IntPtr GetSafeAttHandle()
    {
      // Returns IntPtr.Zero after Dispose.
      return mAttHandle;
    }
     //----------------------------------------------
    // Method Used to free allocated resources 
    //----------------------------------------------
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        releaseResources();
      }
    }
    //--------------------------------------------------
    // IDisposable interface implementation
    //--------------------------------------------------
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
 };//FindAttributeProxyData

  //===========================================================================
  internal class FindAttributeProxyCbks : IDisposable
  {
    /// <summary>
    /// Handle to the FindAttributeProxyData, not to any filter directly.
    /// </summary>
    internal IntPtr mHandle;
    internal MatchAttributeData mAttData;
    
    public FindAttributeProxyCbks(FindAttributeProxyData findAttProxyData)
    {
      // Only the data object gets a handle here. Its own filter handles must stay allocated while
      // this proxy can be called back, so this proxy should be disposed before the
      // FindAttributeProxyData it wraps.
      mHandle = (IntPtr)GCHandle.Alloc(findAttProxyData);
      mAttData = null;
    }
    //-------------------------------------------------------
    private void releaseResources()
    {
      // Frees only this proxy's handle. The handles inside the data object belong to that object
      // and are freed by its own Dispose.
      if ( mHandle != IntPtr.Zero ) 
      {
      GCHandle gch = (GCHandle)mHandle;
      gch.Free();
      mHandle = IntPtr.Zero;
      }
    }

    //-------------------------------------------------------
    public IntPtr GetSafeHandle()
    {
      // The value native code must pass back as inUserData to ClassIDCbk.
      return mHandle;
    }
    //-------------------------------------------------------
    public bool ClassIDCbk(uint inClassID, IntPtr inUserData)
    {
      ClassIDFilter classIDFilter = null;
      FindAttributeProxyData findAttProxyData = null;
      classIDFilter = null;

      // The first lookup turns inUserData into the FindAttributeProxyData. A target of another
      // type leaves the local null, and the next line then throws.
      GCHandle handle = (GCHandle)inUserData;
      findAttProxyData = handle.Target as FindAttributeProxyData;

      // The second lookup uses the data object's class handle. If that data object was disposed
      // first, this handle is IntPtr.Zero and the cast throws.
      handle = (GCHandle)findAttProxyData.GetSafeClassHandle();
      classIDFilter = handle.Target as ClassIDFilter;
      // The ClassIDFilter's bool goes back to native code unchanged.
      return classIDFilter.Accept(inClassID);
    }
    //----------------------------------------------
    // Method Used to free allocated resources 
    //----------------------------------------------
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        // The handle is freed only when disposing is true.
        releaseResources();
      }
    }
    //--------------------------------------------------
    // IDisposable interface implementation
    //--------------------------------------------------
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  };//FindAttributeProxyCbks
}//RenteRen
