/*
 * Native halves of the core wrappers: maps and their manager, the licence, forms, coordinates,
 * cursors and object identifiers. Each member hands its work to the native engine
 * (stubs/RenteRen.Native) and wraps what comes back; the stand-in engine opens no map, loads no
 * licence and finds no form, so these give the wrapper's "nothing found" results.
 */
using System;
using System.IO;

namespace RenteRen
{
  public partial class SVS
  {
    private unsafe void reallyDispose()
    {
      if (mOwner && mSVS != null)
        CBSVS.Delete(mSVS);
      mSVS = null;
    }
  }

  public sealed partial class SVSMgr
  {
    private Error mLastError;

    /// <summary>
    /// Creates the native manager; memType tells whether maps are held in memory or in a file.
    /// </summary>
    public unsafe SVSMgr(MemType memType, ushort cacheSize)
    {
      mSVSMgr = CBSVSMgr.Create((int)memType, cacheSize);
      mLastError = Error.None;
    }

    /// <summary>Error of the last Open.</summary>
    public Error LastError
    {
      get { return mLastError; }
    }

    /// <summary>Scale of the map coordinates, in units per degree.</summary>
    public unsafe uint GeoScale
    {
      get
      {
        if (mSVSMgr == null) { throw new ObjectDisposedException(""); }
        return CBSVSMgr.GetGeoScale(mSVSMgr);
      }
    }

    /// <summary>
    /// Opens a map file with its key. Null is returned on failure, with the reason in LastError.
    /// </summary>
    public unsafe SVS Open(string fileName, string key)
    {
      if (mSVSMgr == null) { throw new ObjectDisposedException(""); }
      int error = 0;
      CBSVS* svs = CBSVSMgr.Open(mSVSMgr, fileName, key, &error);
      mLastError = (Error)error;
      if (svs == null)
        return null;
      raise_Changed(this, new SVSNotificationEventArgs(SVSNotificationEventArgs.Type.Added, fileName));
      return new SVS(svs, fileName, false);
    }

    public unsafe void CloseAll(bool notify)
    {
      if (mSVSMgr == null) { throw new ObjectDisposedException(""); }
      CBSVSMgr.CloseAll(mSVSMgr);
      if (notify)
        raise_Changed(this, new SVSNotificationEventArgs(SVSNotificationEventArgs.Type.AllRemoved, string.Empty));
    }

    private unsafe void reallyDispose()
    {
      if (mSVSMgr != null)
        CBSVSMgr.Delete(mSVSMgr);
      mSVSMgr = null;
    }
  }

  public sealed partial class LicenseMgr
  {
    private Error mLastError = Error.Success;

    /// <summary>Error of the last load.</summary>
    public Error LastError
    {
      get { return mLastError; }
    }

    /// <summary>
    /// Hands the licence bytes and the optional second key to the native licence check.
    /// </summary>
    public unsafe bool LoadLicenseFile(Stream stream, string doubleDecryptionKey)
    {
      if (stream == null) { throw new ArgumentNullException(); }
      byte[] data;
      using (MemoryStream buffer = new MemoryStream())
      {
        stream.CopyTo(buffer);
        data = buffer.ToArray();
      }
      int error = 0;
      bool loaded = CBLicenseMgr.LoadLicense(data, doubleDecryptionKey, &error);
      mLastError = (Error)error;
      return loaded;
    }

    private void reallyDispose()
    {
      mLicMgr = null;
    }
  }

  unsafe public abstract partial class SVSForm
  {
    /// <summary>
    /// Creates the forms of an object; withAttributes also reads their attributes.
    /// </summary>
    public static SVSForm[] Create(ObjectID objID, bool withAttributes)
    {
      if (objID == null || !objID.IsValid)
        return new SVSForm[0];
      uint count = CBForm.GetNbForms(objID.mFormParams, objID.mNbFormParams);
      SVSForm[] forms = new SVSForm[count];
      for (uint i = 0; i < count; i++)
        forms[i] = Wrap(CBForm.Create(objID.mFormParams, i, withAttributes), true);
      return forms;
    }

    /// <summary>Wraps a native form in the class of its type.</summary>
    internal static SVSForm Wrap(CBForm* form, bool owned)
    {
      switch ((Type)CBForm.GetType(form))
      {
        case Type.Point: return new SVSPoint(form, owned);
        case Type.Polyline: return new SVSPolyline(form, owned);
        case Type.Polygon: return new SVSPolygon(form, owned);
        case Type.Rectangle: return new SVSRectangle(form, owned);
        case Type.Ellipse:
        case Type.Circle: return new SVSEllipse(form, owned);
        default: return new SVSAbstract(form, owned);
      }
    }

    /// <summary>The attributes of the form, as text under their codes.</summary>
    public Attribute[] GetAttributes(bool withMeta)
    {
      if (mForm == null) { throw new ObjectDisposedException(""); }
      Attribute[] attributes = new Attribute[CBForm.GetNbAttributes(mForm, withMeta)];
      for (uint i = 0; i < attributes.Length; i++)
      {
        ushort code;
        string value = CBForm.GetStringAttribute(mForm, i, &code);
        attributes[i] = new StringAttribute(code, value);
      }
      return attributes;
    }

    /// <summary>Two forms are equal when the native forms are the same object.</summary>
    public bool IsEqualsTo(SVSForm form)
    {
      return form != null && mForm != null && CBForm.IsEqual(mForm, form.mForm);
    }

    internal SVSForm CloneForm(bool copyAttributes)
    {
      if (mForm == null) { throw new ObjectDisposedException(""); }
      CBForm* copy = CBForm.Clone(mForm, copyAttributes);
      return copy == null ? null : Wrap(copy, true);
    }

    private void InternalDispose()
    {
      if (mOwned && mForm != null)
        CBForm.Delete(mForm);
      mForm = null;
    }
  }

  public partial class SVSAbstract
  {
    public override SVSForm Clone(bool copyAttributes) { return CloneForm(copyAttributes); }
    public override object Clone() { return CloneForm(true); }
  }

  public partial class SVSEllipse
  {
    public override SVSForm Clone(bool copyAttributes) { return CloneForm(copyAttributes); }
    public override object Clone() { return CloneForm(true); }
  }

  public partial class SVSPolygon
  {
    public override SVSForm Clone(bool copyAttributes) { return CloneForm(copyAttributes); }
    public override object Clone() { return CloneForm(true); }
  }

  public partial class SVSPolyline
  {
    public override SVSForm Clone(bool copyAttributes) { return CloneForm(copyAttributes); }
    public override object Clone() { return CloneForm(true); }
  }

  public partial class SVSRectangle
  {
    public override SVSForm Clone(bool copyAttributes) { return CloneForm(copyAttributes); }
    public override object Clone() { return CloneForm(true); }
  }

  public partial class SVSPoint
  {
    public override SVSForm Clone(bool copyAttributes) { return CloneForm(copyAttributes); }
    public override object Clone() { return CloneForm(true); }

    public unsafe GeoPoint GetGeometry(int index)
    {
      if (mForm == null) { throw new ObjectDisposedException(""); }
      GeoPoint point = new GeoPoint();
      CBForm.GetPoint(mForm, 0, index, &point.x, &point.y);
      return point;
    }
  }

  public partial class CoordIterator
  {
    /// <summary>
    /// Reads the point count of the form part and rewinds to before the first point.
    /// </summary>
    private unsafe void InitAll()
    {
      CBForm* form = mForm.mForm;
      if (form == null) { throw new ObjectDisposedException(""); }
      mGeoType = (SVSForm.Type)CBForm.GetType(form);
      mNbAllPoint = CBForm.GetNbPoints(form, mFormIdx);
      mBuf = null;
      Reset();
    }

    /// <summary>
    /// Steps to the next point; false once every point has been read.
    /// </summary>
    public virtual unsafe bool MoveNext()
    {
      if (mNbPts <= 0)
        return false;
      int index = mNbAllPoint - mNbPts;
      int x, y;
      CBForm.GetPoint(mForm.mForm, mFormIdx, index, &x, &y);
      mX = x;
      mY = y;
      mNbPts--;
      return true;
    }
  }

  public partial class SVSCursor
  {
    public virtual object Current
    {
      get { throw new InvalidOperationException(); }
    }

    /// <summary>Steps to the next form that passes the filters.</summary>
    public virtual unsafe bool MoveNext()
    {
      return mCursor != null && CBSVSCursor.MoveNext(mCursor);
    }

    public virtual unsafe void Reset()
    {
      if (mCursor != null)
        CBSVSCursor.Reset(mCursor);
    }

    private unsafe void native_dispose()
    {
      if (mCursor != null)
        CBSVSCursor.Delete(mCursor);
      mCursor = null;
      if (mSVSFilterDegGCh.IsAllocated)
        mSVSFilterDegGCh.Free();
      if (mClassDegGCh.IsAllocated)
        mClassDegGCh.Free();
    }
  }

  unsafe public partial class ObjectID
  {
    private void InternalDispose()
    {
      if (mFormParams != null)
        Platform.M.free(mFormParams);
      mFormParams = null;
      mNbFormParams = 0;
    }
  }
}
