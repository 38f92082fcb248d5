/*
 * Holds one geocoding result row and the road location that can come with a result.
 * PostalAddressRes adds internal fields to PostalAddress; the library fills them after the
 * parameterless constructor runs, and callers read them through read-only properties. Its Dispose
 * releases the street-number and object-ID members the row holds. GeoRoadLocation wraps a native
 * road-location pointer and asks native code for side, road class and angle on every property
 * read. A null pointer makes every such read throw ObjectDisposedException. Both types follow the
 * Dispose(bool) pattern, and their cleanup runs only on the path where disposing is true.
 */
#pragma warning disable 1591

namespace RenteRen.Geocoding
{
using System;
using System.Security;


  //=========================================================
  /// <summary>
  /// Result Row in a PostalAddress 
  /// </summary>
  public class PostalAddressRes : PostalAddress, IDisposable
  {
    /// <summary>
    /// Internal so that library code can write it after construction; callers can only read it
    /// through ClassID. The constructor starts it at 0.
    /// </summary>
    internal uint mClassID;
    /// <summary>
    /// Read only ClassID of this row
    /// </summary>
    public uint ClassID { get { return mClassID; } }

    ///<summary>returned error code of this row, see MatchError constants in RenteRen.Geocoding.PostalAddress class</summary>
    internal uint mMatchErr;
    ///<summary>Returned match error code of this row</summary>
    public uint MatchErr { get { return mMatchErr; } }

    ///<summary>Match error for the country component</summary>
    internal uint mCountryMatchError;
    ///<summary>Match error for the City component</summary>
    internal uint mCityMatchError;
    ///<summary>Match error for the Postal Code component</summary>
    internal uint mZipMatchError;
    ///<summary>Match error for the place component</summary>
    internal uint mPlaceMatchError;

    ///<summary>Match error for the Country component component</summary>
    public uint CountryMatchError { get { return mCountryMatchError; } }
    ///<summary>Match error for the City component component</summary>
    public uint CityMatchError { get { return mCityMatchError; } }
    ///<summary>Match error for the Postal Code component</summary>
    public uint ZipMatchError { get { return mZipMatchError; } }
    ///<summary>Match error for the place component</summary>
    public uint PlaceMatchError { get { return mPlaceMatchError; } }

    /// <summary>
    /// Stays null until library code fills the row, so CountryCode returns null for a row that was
    /// never filled.
    /// </summary>
    internal string mCC;
    /// <summary>
    /// read only Country code ("US" by example)
    /// </summary>
    public string CountryCode { get { return mCC; } }

    /// <summary>
    /// This field is not assigned in the constructor, so Bbox returns the field's default until
    /// library code sets it.
    /// </summary>
    internal GeoRect mBbox;
    /// <summary>Bounding box of the result</summary>
    public GeoRect Bbox { get { return mBbox; } }
    /// <summary>Street number Location</summary>
    internal GeoStreetNumber mStreetNum;

    /// <summary>
    /// Read Only street number location
    /// </summary>
    public GeoStreetNumber StreetNumberLocation { get { return mStreetNum; } }
    /// <summary>
    /// Read Only sur/state/region information
    /// </summary>
    public string StateRegionName { get { return m1112Name;} }

    /// <summary>
    /// Backs StateRegionName. Like the fields behind DepartmentName, CityName and DistrictName, it
    /// starts null in the constructor and is only read through its property.
    /// </summary>
    internal string m1112Name;

    /// <summary>
    /// Read Only department information
    /// </summary>
    public string DepartmentName { get { return m1118Name;} }

    internal string m1118Name;

    /// <summary>
    /// Read Only city information
    /// </summary>
    public string CityName { get { return m1119Name;} }

    internal string m1119Name;

    /// <summary>
    /// Read Only district information
    /// </summary>
    public string DistrictName { get { return m1120Name;} }

    internal string m1120Name;

    /// <summary>
    /// Read Only Object ID, valid only for OSDP database
    /// </summary>
    internal ObjectID mObjID; //valid only for OSDP
		
    /// <summary>Method used to free allocated resources </summary>
    private void reallyDispose()
    {
      // Each member is disposed only when it is present. A row that never got a street number or
      // an object ID skips that member, and disposing such a row does not throw.
      if (mStreetNum != null)
      {
        mStreetNum.Dispose();
      }
      if (mObjID != null)
      {
        mObjID.Dispose();
      }
    }

    /// <summary>
    /// Internal, so only library code creates rows. Every code starts at 0 and every reference at
    /// null, and library code then fills in the fields that apply.
    /// </summary>
    internal PostalAddressRes()
    {
      mClassID        = 0;
      mMatchErr       = 0;
      mCountryMatchError = 0;
      mCityMatchError = 0;
      mZipMatchError  = 0;
      mPlaceMatchError= 0;
      mCC             = null;
      // A chained assignment that sets all four region-name fields to null in one statement.
      m1112Name = m1118Name = m1119Name = m1120Name = null;
      mStreetNum      = null;
      mObjID          = null;
    }

    //--------------------------------------------------
    /// <summary>
    /// Method to free allocated resources
    /// </summary>
    //--------------------------------------------------
    protected virtual void Dispose(bool disposing)
    {//CA1063 compliance
      // Release runs only when disposing is true. A call with false does nothing, so the
      // street-number and object-ID members are left alone on that path.
      if (disposing)
      {
        reallyDispose();
      }
    }
    //--------------------------------------------------
    // IDisposable interface implementation
    //--------------------------------------------------
    public void Dispose()
    {
      Dispose(true);
      // After an explicit Dispose, this tells the runtime that no finalizer pass is needed for
      // this object.
      GC.SuppressFinalize(this);
    }
  }


  //=========================================================
  /// <summary>
  /// Returned Road information if ClassID is a DB request; is null otherwise
  /// </summary>
  public partial class GeoRoadLocation : IDisposable
  {
    /// <summary>
    /// Records whether this wrapper was given responsibility for the native road location. It is
    /// set once by the internal constructor and left false by the protected one.
    /// </summary>
    bool mOwner;

    /// <summary>Road Side Enum: Right or Left</summary>
    public enum RoadSide
    {
      /// <summary>Undefined</summary>
      Undefined = 0,
      /// <summary>The location is on the right side of the road</summary>
      Right = 1,
      /// <summary>The location is on the left side of the road</summary>
      Left = -1,
      /// <summary>The location is in the middle of the road</summary>
      Middle = 0,
    }


    /// <summary>
    /// Leaves mRoadLoc null. Every property throws ObjectDisposedException until library code or a
    /// derived class assigns the pointer.
    /// </summary>
    protected GeoRoadLocation()
    {
    }

    /// <summary>Returns Road side</summary>
    public unsafe RoadSide Side
    {
      get
      {
        // A null pointer counts as disposed, so this one check covers both a released wrapper and
        // one built with the protected constructor.
        if (mRoadLoc == null) { throw new ObjectDisposedException(""); }
        unsafe
        {
          // The native integer is cast straight to RoadSide: 1 reads as Right, -1 as Left and 0 as
          // Undefined. Middle has the same value 0, so the two compare equal, and any other
          // integer gives an unnamed RoadSide value.
          return (RoadSide)Module1.wv(mRoadLoc);
        }
      }
    }

    /// <summary>Returns road class of return road</summary>
    public unsafe uint ClassID
    {
      get
      {
        if (mRoadLoc == null) { throw new ObjectDisposedException(""); }
        unsafe
        {
          // Two native calls are chained here. The value from Module1.wt on the pointer is passed
          // to Module1.vv, and that second result is returned as the class ID.
          return Module1.vv(Module1.wt(mRoadLoc));
        }
      }
    }

    /// <summary>Returns road Angle of return road</summary>
    public unsafe short Angle
    {
      get
      {
        if (mRoadLoc == null) { throw new ObjectDisposedException(""); }
        unsafe
        {
          // The native angle is returned as a short, with no conversion or range change in this
          // getter.
          return Module1.wy(mRoadLoc);
        }
      }
    }

    /// <summary>
    /// Native road location. Null means there is no object or it has been released, and all three
    /// properties check it before any native call.
    /// </summary>
    internal unsafe CBGeoRoadLocation *mRoadLoc = null;

    /// <summary>
    /// Hands the raw pointer to other library code. The mOwner flag is not changed, so this
    /// wrapper's responsibility for the object stays as it was.
    /// </summary>
    internal unsafe CBGeoRoadLocation *getNativeObject()
    {
      return mRoadLoc;
    }

    /// <summary>
    /// The pointer is stored as given. The owner flag records whether this wrapper is responsible
    /// for the native object, and both are set only here.
    /// </summary>
    internal unsafe GeoRoadLocation(CBGeoRoadLocation *roadLoc, bool owner)
    {
      mOwner = owner;
      mRoadLoc = roadLoc;
    }
    //--------------------------------------------------
    /// <summary>
    /// Method to free allocated resources
    /// </summary>
    //--------------------------------------------------
    protected virtual void Dispose(bool disposing)
    {
      // Cleanup goes through reallyDispose, and only on the explicit path where disposing is true.
      if (disposing)
      {
        //dispose managed resources here
        reallyDispose();
      }
    }
    //--------------------------------------------------
    // IDisposable interface implementation
    //--------------------------------------------------
    public void Dispose()
    {
      Dispose(true);
      // An explicit Dispose also removes this object from finalization, so no later pass repeats
      // the work.
      GC.SuppressFinalize(this);
    }
  }//GeoRoadLocation
}//namespace RenteRen.Geocoding
