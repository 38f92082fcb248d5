/*
 * Wraps a native geocoder that looks up postal addresses and returns result rows. Find with one
 * argument forwards null as its second argument. GetGeoCoderItemEnumerator builds a new enumerator
 * bound to this same geocoder. Search limits live in a private FindOptions object created once per
 * geocoder, which MaxNbItems and GetObjectIDs read.
 */
namespace RenteRen.Geocoding
{
using System;
using System.Security; //DLL imports accessibility


	//================================================================================
	public sealed partial class GeoCoder : IDisposable
	{
    /// <summary>
    /// Starts null in the constructor and is not assigned anywhere else in this class.
    /// </summary>
    private SVSMgr mSVSMgr;
		unsafe private CBGeoCoder *mGeoCoder;
    /// <summary>
    /// readonly fixes the reference, so the options object cannot be replaced, but its fields stay
    /// writable from inside GeoCoder.
    /// </summary>
    private readonly FindOptions mOptions;

    /// <summary>
    /// Values are explicit and listed out of numeric order, so the numbers, not the declaration
    /// order, identify each search type; for example Strict is 0 and KeySearch is 7.
    /// </summary>
    public enum SearchType
    {
      KeySearch = 7,
      WordBeginning = 6,
      FuzzyMore = 5,
      Fuzzy = 4,
      StrictBeginning = 1,
      Strict = 0,
      All = 3,
      Contains = 2, //Special case of SearchType.KeySearch, see documentation of this constant
    }
		//-----------------------------------------------------------------
		unsafe protected GeoCoder()
		{
      // The manager and the native geocoder both start null, and only mOptions is ready once
      // construction ends.
      mSVSMgr	   = null;
			mGeoCoder  = null;
      mOptions   = new FindOptions();
    }

    //--------------------------------------------------
    /// <summary>
    /// Max number of items, will stop Find method if reached 
    /// </summary>
    //--------------------------------------------------
    public uint MaxNbItems
    {
      // Defaults to 0xFFFFFFFF, which is uint.MaxValue (4294967295), until the options field is
      // changed.
      get { return mOptions.mMaxNbItems; }
    }
    //--------------------------------------------------
    /// <summary>
    /// Determines whether or not object IDs are returned 
    /// </summary>
    //--------------------------------------------------
    public bool GetObjectIDs
    {
      // True by default, as set in FindOptions.
      get { return mOptions.mGetObjectIDs; }
    }

		//--------------------------------------------------------------------
    /// <summary>
    /// Find all matching addresses for the input PostalAddress.
    /// Returns an array of PostalAddressRes from which components were input, or if non-input , added from the SVS database.
    /// Attributes and criteria used are the MatchedAdress parameter. LineSearchRule is used as default value.
    /// </summary>
    /// <param name="address">PostalAddress source object</param>
    /// <exception cref="RenteRen.ErrorException">Thrown if an error happens during a GEOCODING operation</exception>
    /// <returns>A Native type PostalAddressRes array, result of Find method</returns>
    //--------------------------------------------------------------------
    public PostalAddressRes[] Find(PostalAddress address) //throw (Exception)
    {
      // Forwards null as the second argument to the two-argument Find.
      return Find(address, null);
    }

		//--------------------------------------------------------------------
    /// <summary>
    /// returns an enumerator to navigate in the items found by this GeoCoder
    /// </summary>
    /// <exception cref="RenteRen.ErrorException">Thrown if an error happens during a GEOCODING operation</exception>
    /// <returns>A GeoCoderItemEnumerator on this GeoCoder</returns>
    //--------------------------------------------------------------------
    public GeoCoderItemEnumerator GetGeoCoderItemEnumerator() 
    {
      // Each call creates a new enumerator bound to this geocoder, so enumerators do not share
      // position.
      return new GeoCoderItemEnumerator(this);
    }

    //-----------------------------------------------------------------
	  unsafe internal CBGeoCoder *getNativeGeoCoder() 
	  {
      // Returns the native pointer, which is null for a geocoder made by the protected constructor
      // until library code sets it.
      return mGeoCoder;
	  }

    //---------------------------------------------------------------------
    private class FindOptions
    {
      /// <summary>
      /// 0xFFFFFFFF is the largest uint, 4294967295.
      /// </summary>
      public uint mMaxNbItems  = 0xFFFFFFFF;
      public bool mGetObjectIDs= true;

      public FindOptions()
      {
      }
    }

    //-----------------------------------------------------------------
    protected void Dispose(bool disposing)
    {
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
      GC.SuppressFinalize( this );
    }
	} //GeoCoder
}//namespace RenteRen.Geocoding
