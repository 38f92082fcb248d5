/*
 * Native halves of the rendering wrappers: the map views (WinForms and WPF), the graphic chart
 * and its pens, brushes and fonts, projections and images. The stand-in engine
 * (stubs/RenteRen.Native) keeps a chart and a view as empty objects and draws nothing.
 */
using System;
using System.Drawing;
using RenteRen.Fleet;

namespace RenteRen.Rendering
{
  public partial class View
  {
    /// <summary>
    /// Creates the native view over the maps and chart given to the constructor.
    /// </summary>
    public virtual unsafe bool Initialize(ushort maxNbTexts, bool redraw, bool drawTexts, Renderer renderer)
    {
      if (mSVSMgr == null || mChart == null) { throw new InvalidOperationException(); }
      if (mView == null)
        mView = CBView.Create(mSVSMgr.getNativeObject(), mChart.getNativeObject(), maxNbTexts, drawTexts, (int)renderer);
      if (mView == null)
        return false;
      if (redraw)
        Redraw(true);
      return true;
    }

    public unsafe void Redraw(bool refresh)
    {
      if (mView == null)
        return;
      CBView.Redraw(mView);
      if (refresh)
        Refresh(ClientRectangle);
    }

    public unsafe void Refresh(Rectangle rect)
    {
      if (mView != null)
        CBView.Refresh(mView, rect.X, rect.Y, rect.Width, rect.Height);
    }

    public unsafe void DrawImage(Image img, short destX, short destY, short srcX, short srcY, short width, short height)
    {
      if (img == null) { throw new ArgumentNullException("img"); }
      if (mView != null)
        CBView.DrawImage(mView, img.getNativeObject(), destX, destY, srcX, srcY, width, height);
    }

    private unsafe void DisposeManaged()
    {
      if (mView != null)
        CBView.Delete(mView);
      mView = null;
      if (components != null)
        components.Dispose();
    }
  }

  public sealed partial class GraphicChart
  {
    /// <summary>Loads the chart file; baseDirectory holds the files it names.</summary>
    private unsafe void Init(string fileName, bool strictMode, string baseDirectory)
    {
      if (fileName == null) { throw new ArgumentNullException("fileName"); }
      mChart = CBGraphicChart.Load(fileName, strictMode, baseDirectory);
      if (mChart == null) { throw new ArgumentException("Cannot load graphic chart " + fileName); }
    }

    private static unsafe bool CBGraphicChartLoadFontMapping(sbyte* fileName)
    {
      return CBGraphicChart.LoadFontMapping(fileName);
    }

    private static void CBGraphicChartCleanupFontMapping()
    {
      CBGraphicChart.CleanupFontMapping();
    }

    private static unsafe void CBGraphicChartSetBkgndBrush(CBGraphicChart* chart, void* brush)
    {
      CBGraphicChart.SetBkgndBrush(chart, brush);
    }

    private static unsafe void CBGraphicChartSetDefaultFont(CBGraphicChart* chart, void* font)
    {
      CBGraphicChart.SetDefaultFont(chart, font);
    }

    private unsafe void Clean_Up()
    {
      if (mChart != null)
        CBGraphicChart.Delete(mChart);
      mChart = null;
    }
  }

  public sealed partial class GraphicRes
  {
    /// <summary>Wraps a native resource, or a copy of it when copy is set.</summary>
    internal unsafe GraphicRes(void* handle, bool copy)
    {
      mHandle = new IntPtr(copy ? CBGraphicChart.CopyResource(handle) : handle);
      mType = (ResourceType)CBGraphicChart.GetResourceType(handle);
    }

    public static unsafe GraphicRes CreatePen(Color color, ushort width, bool closed)
    {
      void* pen = CBGraphicChart.CreatePen(color.ToArgb(), width, closed);
      return pen == null ? null : new GraphicRes(new IntPtr(pen), ResourceType.Pen);
    }

    private unsafe void Clean_Up()
    {
      if (mHandle != IntPtr.Zero)
        CBGraphicChart.DeleteResource(mHandle.ToPointer());
      mHandle = IntPtr.Zero;
    }
  }

  public partial class Projection
  {
    private unsafe void Clean_Up()
    {
      if (mProj != null)
        Platform.M.free(mProj);
      mProj = null;
      mInit = false;
    }
  }

  public partial class Image
  {
    public unsafe bool Load(string filename, ColorDef transparentColor)
    {
      if (filename == null) { throw new ArgumentNullException("filename"); }
      RenteRenCs.CBImage* img = RenteRenCs.CBImage.Load(filename, (int)transparentColor);
      if (img == null)
        return false;
      if (mImg != null)
        RenteRen.Utils.WPF.Utils.ReleaseMemory(mImg, 9, null);
      mImg = img;
      return true;
    }
  }
}

namespace RenteRen.Rendering.WPF
{
  public unsafe partial class UIView
  {
    public void Redraw(bool refresh)
    {
      if (mView == null)
        return;
      RenteRenCs.CBView.Redraw(mView);
      if (refresh)
        InvalidateVisual();
    }

    public void DrawImage(Image img, short destX, short destY, short srcX, short srcY, short width, short height)
    {
      if (img == null) { throw new ArgumentNullException("img"); }
      if (mView != null)
        RenteRenCs.CBView.DrawImage(mView, img.getNativeObject(), destX, destY, srcX, srcY, width, height);
    }
  }
}

namespace RenteRen.Fleet
{
  public partial class FleetView
  {
    /// <summary>
    /// Attaches the maps, chart and fleet manager, then creates the native view.
    /// </summary>
    public bool Initialize(SVSMgr svsMgr, RenteRen.Rendering.GraphicChart chart, FleetMgr fleetMgr, ushort maxNbTexts, bool redraw, bool drawTexts)
    {
      if (svsMgr == null || chart == null) { throw new ArgumentException(); }
      mSVSMgr = svsMgr;
      mChart = chart;
      mFleetMgr = fleetMgr;
      return Initialize(maxNbTexts, redraw, drawTexts);
    }
  }
}
