/*
 * Native halves of the geocoding wrappers: decoding a position into the roads near it, finding
 * postal addresses, and the road location of a result. The stand-in engine
 * (stubs/RenteRen.Native) decodes nothing and finds no address, so these give empty results.
 */
using System;

namespace RenteRen.Geocoding
{
  public sealed partial class GeoCoderItemEnumerator
  {
    internal GeoCoderItemEnumerator(GeoCoder geoCoder)
    {
      mGeoCoder = geoCoder;
      mItemIndex = 0;
      mIsNewGeoPath = false;
    }

    /// <summary>Steps to the next result row; false once the rows are used up.</summary>
    public unsafe bool MoveNext()
    {
      mGeoItem = null;
      mIsNewGeoPath = false;
      if (mItems == null || mItemIndex >= CBVector.GetSize(mItems))
        return false;
      ushort matchErr;
      string name = CBVector.GetItem(mItems, mItemIndex, &matchErr);
      mGeoItem = new GeoCoderItem(CBVector.GetClassID(mItems, mItemIndex), name, null, new GeoRect(), mItemIndex, matchErr);
      mItemIndex++;
      return true;
    }

    public void Reset()
    {
      mItemIndex = 0;
      mGeoItem = null;
      mGeoPath = null;
      mIsNewGeoPath = false;
    }

    private unsafe void native_dispose()
    {
      if (mItems != null)
        CBVector.Delete(mItems);
      mItems = null;
      mGeoItem = null;
    }
  }
}

namespace RenteRen.Rendering
{
  public partial class Image
  {
    public unsafe object Clone()
    {
      return new Image(mImg == null ? null : RenteRenCs.CBImage.Clone(mImg));
    }
  }
}

namespace RenteRen.Geocoding
{
  public sealed partial class GeoDecoder
  {
    /// <summary>Creates a decoder over the maps of svsMgr, which it refers to without owning.</summary>
    public unsafe GeoDecoder(SVSMgr svsMgr)
    {
      if (svsMgr == null) { throw new ArgumentNullException("svsMgr"); }
      mSVSMgr = svsMgr;
      mGeoDecoder = CBGeoDecoder.Create(svsMgr.getNativeObject());
      mLang = IntPtr.Zero;
    }

    /// <summary>
    /// The map objects within radius of position whose class passes classFilter, each with the
    /// attributes that pass attFilter.
    /// </summary>
    public unsafe GeoDecoderItem[] Find(GeoPoint position, int radius, ClassIDFilter classFilter, AttributeFilter attFilter)
    {
      if (mGeoDecoder == null) { throw new ObjectDisposedException(""); }
      uint count = CBGeoDecoder.Find(mGeoDecoder, position.x, position.y, radius);
      var items = new System.Collections.Generic.List<GeoDecoderItem>();
      for (uint i = 0; i < count; i++)
      {
        uint classID = CBGeoDecoder.GetClassID(mGeoDecoder, i);
        if (classFilter != null && !classFilter.Accept(classID))
          continue;
        var attributes = new System.Collections.Generic.List<Attribute>();
        uint nbAttributes = CBGeoDecoder.GetNbAttributes(mGeoDecoder, i);
        for (uint j = 0; j < nbAttributes; j++)
        {
          ushort code;
          string value = CBGeoDecoder.GetStringAttribute(mGeoDecoder, i, j, &code);
          if (attFilter == null || attFilter.Accept(code))
            attributes.Add(new StringAttribute(code, value));
        }
        ObjectID objID = new ObjectID(CBGeoDecoder.GetFormParams(mGeoDecoder, i), CBGeoDecoder.GetNbFormParams(mGeoDecoder, i));
        items.Add(new GeoDecoderItem(objID, attributes.ToArray()) { mClassID = classID });
      }
      return items.ToArray();
    }

    private unsafe void Clean_Up()
    {
      if (mGeoDecoder != null)
        CBGeoDecoder.Delete(mGeoDecoder);
      mGeoDecoder = null;
      mSVSMgr = null;
    }
  }

  public sealed partial class GeoDecoderItem
  {
    internal uint mClassID;

    /// <summary>Class of the decoded object.</summary>
    public uint ClassID
    {
      get { return mClassID; }
    }
  }

  public partial class GeoRoadLocation
  {
    private unsafe void reallyDispose()
    {
      if (mOwner && mRoadLoc != null)
        CBGeoRoadLocation.Delete(mRoadLoc);
      mRoadLoc = null;
    }
  }

  public sealed partial class GeoMapMatchedPoint
  {
    internal ObjectID mObjID;
    internal GeoPoint mPos;
    internal uint mLStreetNum;
    internal uint mRStreetNum;

    /// <summary>Road segment the point was matched on.</summary>
    public ObjectID ObjectID { get { return mObjID; } }

    /// <summary>Matched position on the road.</summary>
    public GeoPoint Position { get { return mPos; } }

    /// <summary>Street number on the left side, 0 when there is none.</summary>
    public uint LeftStreetNum { get { return mLStreetNum; } }

    /// <summary>Street number on the right side, 0 when there is none.</summary>
    public uint RightStreetNum { get { return mRStreetNum; } }
  }

  public sealed partial class GeoCoder
  {
    private unsafe PostalAddressRes[] Find(PostalAddress address, FindOptions options)
    {
      if (address == null) { throw new ArgumentNullException("address"); }
      if (mGeoCoder == null) { throw new ObjectDisposedException(""); }
      if (options == null)
        options = mOptions;
      CBAddress natAddress = new CBAddress();
      address.ToNative(&natAddress, true);
      uint count = CBGeoCoder.Find(mGeoCoder, &natAddress, options.mMaxNbItems);
      if (natAddress.country != null) MemoryUtil.Dispose(natAddress.country);
      if (natAddress.city != null) MemoryUtil.Dispose(natAddress.city);
      if (natAddress.zip != null) MemoryUtil.Dispose(natAddress.zip);
      if (natAddress.place != null) MemoryUtil.Dispose(natAddress.place);
      PostalAddressRes[] rows = new PostalAddressRes[count];
      for (uint i = 0; i < count; i++)
      {
        rows[i] = new PostalAddressRes();
        rows[i].mClassID = CBGeoCoder.GetClassID(mGeoCoder, i);
        rows[i].mMatchErr = CBGeoCoder.GetMatchError(mGeoCoder, i);
      }
      return rows;
    }

    private unsafe void reallyDispose()
    {
      if (mGeoCoder != null)
        CBGeoCoder.Delete(mGeoCoder);
      mGeoCoder = null;
      mSVSMgr = null;
    }
  }

  public sealed partial class AddressLocator
  {
    private static unsafe int native_lastError(CBAddressLocator* locator)
    {
      return locator == null ? 0 : CBAddressLocator.GetLastError(locator);
    }

    private static unsafe uint native_getClassID(CBAddressLocator* locator, uint itemIdx)
    {
      if (locator == null) { throw new ObjectDisposedException(""); }
      return CBAddressLocator.GetClassID(locator, itemIdx);
    }

    private static unsafe bool native_moreItems(CBAddressLocator* locator)
    {
      return locator != null && CBAddressLocator.MoreItems(locator);
    }

    private unsafe void native_dispose()
    {
      if (mAddlocator != null)
        CBAddressLocator.Delete(mAddlocator);
      mAddlocator = null;
    }
  }
}
