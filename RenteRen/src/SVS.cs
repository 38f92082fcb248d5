/*
 * Wraps the native side of opened maps. SVS stands for one map and SVSMgr for the native manager
 * that opens and closes maps. Library code builds SVS objects from a native pointer, a file name
 * and an ownership flag, and two SVS objects are equal when they hold the same native pointer. The
 * short SVSMgr overloads, Open with one argument and CloseAll with none, forward to fuller
 * overloads with a fixed extra argument. Subscribing to and leaving the Changed event is
 * serialized on the manager instance, and raise_Changed delivers notifications to the current
 * subscribers. Both types release their native side through reallyDispose when Dispose is called.
 */
namespace RenteRen
{
using System;
using System.Runtime.CompilerServices;


  //------------------------------------------------------------
  /// <summary>
  /// Represents a SVS map opened with the SVSMgr class
  /// </summary>
  public partial class SVS : IDisposable
  {
    /// <summary>SVS full filename, is set to string.Empty if SVS is not associated to a file</summary>
    private string mFileName;
    /// <summary>SVS full filename, is set to string.Empty if SVS is not associated to a file</summary>
    public string FileName     { get { return mFileName; } }
    /// <summary>SVS file name otherwise ToString() method returns SVS file name</summary>
    public override string ToString() { return mFileName;}

    /// <summary>
    /// Whether this wrapper is responsible for the native map. Only the three-argument constructor
    /// sets it to true or false as asked; the empty constructor leaves it false.
    /// </summary>
    private bool mOwner;

    /// <summary>
    /// Native map pointer. Equals compares this address, so two wrappers over the same native map
    /// are equal whatever their file names.
    /// </summary>
    private unsafe CBSVS    *mSVS ;
    /// <summary>
    /// Return true if current object is equal to SVS object passed as parameter
    /// </summary>
    //--------------------------------------------------------------------
    public override unsafe bool Equals( object obj )
    //--------------------------------------------------------------------
    {
      SVS other = null;
      other = obj as SVS;
      // A null argument or an object that is not an SVS gives false. Otherwise the result is
      // pointer identity: two wrappers with the same FileName over different native maps are not
      // equal.
      return (other == null) ? false :
             ((this.mSVS == other.mSVS) ? true : false);
    }

    //------------------------------------------------------------
    // this internal constructor  is called from RenteRen only !!
    // User application can not instanciate SVS objects
    //------------------------------------------------------------
    internal unsafe SVS(CBSVS *svs, 
                        String fileName,
                        bool owner)
    {
      // Pointer, name and owner flag are stored exactly as passed. The FileName contract expects
      // string.Empty when the map has no file behind it.
      mOwner    = owner;
      mSVS      = svs;
      mFileName = fileName;
    }//SVS

    /// <summary>
    /// Builds an empty wrapper with no native map. Its file name is null, and since nothing else
    /// assigns mFileName, FileName and ToString return null for wrappers built this way.
    /// </summary>
    internal unsafe SVS()
    {
      mOwner = false;
      mSVS      = null;
      mFileName = null;
    }

    internal unsafe CBSVS *getNativeObject()
    //--------------------------------------------------------------------
    {
      // Returns the pointer as is, which may be null for a wrapper made by the empty constructor.
      return mSVS;
    }

    internal unsafe void setNativeObject(CBSVS *svs)
    //--------------------------------------------------------------------
    {
      // Swaps in a new pointer without releasing the old one or changing mOwner. From then on,
      // Equals compares against the new address.
      mSVS = svs;
    }

    //--------------------------------------------------
    /// <summary>
    /// Method to free allocated resources
    /// </summary>
    //--------------------------------------------------
    protected virtual void Dispose( bool disposing )
    {//CA1063 compliance
      // Cleanup runs only when disposing is true, through reallyDispose.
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
      // An explicit Dispose also removes this object from finalization.
      GC.SuppressFinalize(this);
    }
  };//class SVS

  //------------------------------------------------------------
  /// <summary>
  /// Manages a list of SVS map opened with the SVSMgr class
  /// </summary>
  public sealed partial class SVSMgr : IDisposable
  {
    /// <summary>An error code</summary>
    public enum Error
    {
      /// <summary>use this for null string</summary>
      InvalidFileName = 1,
	    /// <summary>failled to open file</summary>
      CannotOpenFile = 2,
      /// <summary>unable to open map file</summary>
      AlreadyExists = 3,
      /// <summary>file is corrupted</summary>
      InvalidSVSFile = 4,
      /// <summary>unsuppported SVS version</summary>
      InvalidSVSVersion = 5,
      /// <summary>unsuppported SVS key</summary>
      InvalidSVSKey = 6,
      /// <summary>SVS format validation</summary>
      ValidationFailed = 7,
      /// <summary>map file not found</summary>
      NotFound = 8,
      /// <summary>map file is not a dynamic SVS</summary>
      NotDynamicSVS = 9,
      /// <summary>no more memory available for data to load</summary>
      NotEnoughMemory = 10,
      /// <summary>coudn't open a map file already opened</summary>
      AlreadyManaged = 11,
      /// <summary>SVS license has expired</summary>
      ExpiredSVS = 12,
      /// <summary>class ID has no corresponding block</summary>
      OutOfBounds = 13,
      /// <summary>Mapbase needed for loading is not present or too old</summary>
      LicenseError = 14,
      /// <summary>no error</summary>
      None = 0,
    }

    /// <summary>How an SVS file will be opened in memory</summary>
    public enum MemType
    {
      /// <summary>Appropriate for loading of relatively small maps. It is the default method and provides more efficient low-level access to compressed SVS data.</summary>
      RAM = 0,
      /// <summary>Appropriate for loading large maps where the computer's memory does not suffice. Loading takes more time, because the SVS map has to be decompressed to a temporary file.</summary>
      VM = 1,
    }
    /// <summary>
    /// The signature Changed subscribers must match: the manager that raised the event, then its
    /// notification arguments.
    /// </summary>
    public delegate void ChangedHandler(SVSMgr sender, SVSNotificationEventArgs eventArgs);
    /// <summary>
    /// Backing multicast delegate for Changed. It is null while no handler is subscribed, which
    /// raise_Changed checks before calling.
    /// </summary>
    private ChangedHandler ChangedEvtHandle;

    /// <summary>
    /// Native manager pointer, handed to other library code through getNativeObject.
    /// </summary>
    private unsafe CBSVSMgr *mSVSMgr;

    //--------------------------------------------------------------------
    /// <summary>Open the SVS map file passed as parameter</summary>
    /// <param name="fileName">full file name (*.dsv)</param>
    /// <returns>an SVS object</returns>
    /// <exception cref="RenteRen.GeoCoders.ErrorException">reports any error during an action</exception>
    public SVS Open(string fileName) //throw(Exception)
    {
      // Forwards to the two-argument Open with null as the second argument, so both overloads
      // share one implementation and one error path.
      return Open(fileName, null);
    }

    //--------------------------------------------------------------------
    /// <summary>Closes all the SVS map file already opened with Open method</summary>
    //--------------------------------------------------------------------
    public void CloseAll()
    {
      // Forwards true to the CloseAll overload that takes a flag.
      CloseAll(true);
    }

    //--------------------------------------------------------------------
    /// <summary>Event notification</summary>
    //--------------------------------------------------------------------
    public event ChangedHandler Changed
    {
      // Synchronized locks on this manager instance for the whole accessor. Concurrent add and
      // remove calls therefore cannot overwrite each other's Combine or Remove result and lose a
      // subscriber.
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        // Delegate.Combine builds a new delegate and leaves the old one unchanged. A copy already
        // taken by raise_Changed keeps the old handler list.
        ChangedEvtHandle = (ChangedHandler)Delegate.Combine(ChangedEvtHandle, value);
      }

      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        // Removing a handler that was never added leaves the list as it is. Removing the last
        // handler gives null, which is the state raise_Changed checks for.
        ChangedEvtHandle = (ChangedHandler)Delegate.Remove(ChangedEvtHandle, value);
      }//remove
    }

    protected void raise_Changed(SVSMgr sender, SVSNotificationEventArgs e)
    {
      // Reading the field once into a local means a remove that runs between the null check and
      // the call cannot make the call fail. Handlers run in subscription order on the thread that
      // raises the event.
      ChangedHandler del = ChangedEvtHandle;
      if (del != null) 
      {
        // The sender and arguments go to the handlers exactly as raise_Changed received them, so
        // callers choose which manager is reported.
        del(sender, e);
      }
    }//raise_Changed

    internal unsafe CBSVSMgr *getNativeObject()
    //--------------------------------------------------------------------
    {
      // Returns the native manager pointer for other library code, with no check of whether this
      // manager has been disposed.
      return mSVSMgr;
    }
    //--------------------------------------------------
    /// <summary>
    /// Method to free allocated resources
    /// </summary>
    //--------------------------------------------------
    protected void Dispose(bool disposing)
    {
      // Cleanup runs only when disposing is true, through reallyDispose.
      if (disposing)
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
      // An explicit Dispose also removes this manager from finalization.
      GC.SuppressFinalize(this);
    }//Dispose
  };//class SVSMgr
}//namespace RenteRen
