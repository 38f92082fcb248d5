/*
 * Native halves of the fleet wrappers: the fleet manager that puts state icons, security zones and
 * routes over the maps, and the attributes and labels of its dynamic forms. The stand-in engine
 * (stubs/RenteRen.Native) creates no dynamic form, so creations give null and reads give nothing.
 */
using System;
using System.Drawing;
using RenteRen.Routing;

namespace RenteRen.Fleet
{
  public sealed partial class FleetMgr
  {
    /// <summary>Creates the fleet manager over the maps of svsMgr.</summary>
    public unsafe FleetMgr(SVSMgr svsMgr)
    {
      if (svsMgr == null) { throw new ArgumentNullException("svsMgr"); }
      mSVSMgr = svsMgr;
      mFleetMgr = CBFleetMgr.Create(svsMgr.getNativeObject());
    }

    /// <summary>
    /// Adds the icon of a state in a category; returns the state index, or -1 on failure.
    /// </summary>
    public unsafe short AddState(uint category, byte stateCode, string fileName, Color transparentColor)
    {
      return CBFleetMgr.AddState(mFleetMgr, category, stateCode, fileName, transparentColor.ToArgb());
    }

    public unsafe StatePOI CreateStatePOI(uint category, GeoPoint position, byte state)
    {
      CBStatePOI* poi = CBFleetMgr.CreateStatePOI(mFleetMgr, category, position.x, position.y, state);
      return poi == null ? null : new StatePOI(poi);
    }

    public unsafe SecurityZone CreateSecurityZone(uint classID, GeoPoint[] points, ushort distance, Color color, byte transparency)
    {
      if (points == null) { throw new ArgumentNullException("points"); }
      int[] coords = new int[points.Length * 2];
      for (int i = 0; i < points.Length; i++)
      {
        coords[2 * i] = points[i].x;
        coords[2 * i + 1] = points[i].y;
      }
      CBSecurityZone* zone = CBFleetMgr.CreateSecurityZone(mFleetMgr, classID, coords, distance, color.ToArgb(), transparency);
      return zone == null ? null : new SecurityZone(zone);
    }

    public unsafe RouteForm CreateRoute(uint classID, Route rte, bool withInstructions)
    {
      if (rte == null) { throw new ArgumentNullException("rte"); }
      CBRouteForm* form = CBFleetMgr.CreateRoute(mFleetMgr, classID, rte.getNativeRoute(), withInstructions);
      return form == null ? null : new RouteForm(form);
    }

    private unsafe void Clean_Up()
    {
      if (mFleetMgr != null)
        CBFleetMgr.Delete(mFleetMgr);
      mFleetMgr = null;
      mSVSMgr = null;
    }
  }

  public partial class DynamicForm
  {
    internal unsafe DynamicForm(CBDynamicForm* dynForm)
    {
      mDynForm = dynForm;
    }

    /// <summary>The attribute with this code, or null when the form has none.</summary>
    public unsafe Attribute GetAttribute(ushort attCode, bool fromReadOnlyModel)
    {
      foreach (Attribute att in GetAttributes(fromReadOnlyModel))
      {
        if (att.Code == attCode)
          return att;
      }
      return null;
    }

    public unsafe Attribute[] GetAttributes(bool fromReadOnlyModel)
    {
      if (mDynForm == null) { throw new ObjectDisposedException(""); }
      Attribute[] attributes = new Attribute[CBDynamicForm.GetNbAttributes(mDynForm, fromReadOnlyModel)];
      for (uint i = 0; i < attributes.Length; i++)
      {
        ushort code;
        string value = CBDynamicForm.GetStringAttribute(mDynForm, i, fromReadOnlyModel, &code);
        attributes[i] = new StringAttribute(code, value);
      }
      return attributes;
    }

    public unsafe bool SetAttribute(Attribute att, bool toReadOnlyModel)
    {
      if (att == null) { throw new ArgumentNullException("att"); }
      if (mDynForm == null) { throw new ObjectDisposedException(""); }
      return CBDynamicForm.SetAttribute(mDynForm, att.Code, att.ToString(), toReadOnlyModel);
    }
  }

  public partial class DynamicPOI
  {
    internal unsafe DynamicPOI(CBDynamicPOI* dynForm) : base((CBDynamicForm*)dynForm) { }

    private unsafe void SetLabel(string label, bool toReadOnlyModel)
    {
      if (mDynForm == null) { throw new ObjectDisposedException(""); }
      CBDynamicPOI.SetLabel((CBDynamicPOI*)mDynForm, label, toReadOnlyModel);
    }

    private unsafe string GetLabel(bool fromReadOnlyModel)
    {
      if (mDynForm == null) { throw new ObjectDisposedException(""); }
      return CBDynamicPOI.GetLabel((CBDynamicPOI*)mDynForm, fromReadOnlyModel);
    }
  }
}
