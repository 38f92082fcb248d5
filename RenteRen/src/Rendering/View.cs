using System.Runtime.InteropServices;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.IO;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Reflection;
using RenteRen.Geocoding;
using System.Windows.Forms;

namespace RenteRen.Rendering
{
    /// <summary>
    /// Definition of a JALMEVIK View, the canonical (mono-projection) MDI document.
    /// A <see cref="View"/> is a .NET <see cref="Control"/> which may
    /// be added to any standard control, accessed via its <see cref="Control.Controls"/> properties.
    /// A <see cref="View"/> may be either a child view of the frame view or a stand-alone top-level view.
    /// The true type of a <see cref="View"/> is either <see cref="FleetView"/> or an extension class of
    /// <see cref="FleetView"/> containing a specific state more adapted to the displayed view.
    /// </summary>
    public partial class View : Control
    {
        #region Subtypes

        
        /// <summary>
        /// Public type defining the view's Redrawing Options flags.
        /// </summary>
        [FlagsAttribute]
        public enum RedrawOptions : int
        {
            /// <summary>By default: both skeletons and rasters are Redrawn.</summary>
            None = 0,

            /// <summary>Redrawing process does not Redraw Skeletons.</summary>
            NoVector = 4,

            /// <summary>Redrawing process does not Redraw Rasters.</summary>
            NoRaster = 2,

            /// <summary>No Redrawing when Window is Repainted.</summary>
            NoRedraw = 1,
        };

        /// <summary>
        /// Public type defining the available map graphical renderers.
        /// </summary>
        public enum Renderer : int
        {
            /// <summary>OpenGL hardware rendering for rasterised maps, skeletons are drawn in software</summary>
            OpenGL = 3,
            /// <summary>Software rendering for 32 bits deep displays</summary>
            AGG = 2,
            /// <summary>Software rendering for 16 bits deep displays</summary>
            CalveRix = 1,
            /// <summary>Undefined Graphic Rendering Device</summary>
            Undefined = 0
        };

        #endregion

        /// <summary>
        /// Backing field for the ViewChanged event; it is null while no handler is subscribed.
        /// </summary>
        private ViewChangedHandler mViewChanged;

        /// <summary>
        /// Additional Painting Occurs in this View.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        private
        protected bool mEnableAdditionalPaint;

        /// <summary>
        /// Redraw Allowed on event like ReSize, ...
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        private
        protected bool mEnableRedrawOnResize;

        /// <summary>
        /// Address of the native View handle.
        /// </summary>
        private unsafe
        protected CBView* mView;

        /// <summary>
        /// Pointer to attached SVSMgr.
        /// </summary>
        private
        protected SVSMgr mSVSMgr;

        /// <summary>
        /// Chart Modifier to use while drawing
        /// </summary>
        private
        protected GraphicChart mChart;

        /// <summary>
        /// Saving memory for delegate GC management.
        /// </summary>
        private
        protected GCHandle mSVSFilterDegGCh;

        /// <summary>
        /// Saving memory for delegate GC management.
        /// </summary>
        private
        protected GCHandle mPaintDegGCh;

        /// <summary>
        /// Saving memory for delegate GC management.
        /// </summary>
        private
        protected GCHandle mClassIDCompareDegGCh;

        private Container components;

        /// <summary>
        /// Constructor for View to be attached to a View.
        /// </summary>
        /// <param name="svsMgr">SVS manager attached to this view.</param>
        /// <param name="chart">Chart modifying the graphics of this view.</param>
        /// <exception cref="ArgumentException">if svsMgr or chart is null</exception>
        public unsafe View(SVSMgr svsMgr, GraphicChart chart)
            : base()
        {
            mEnableAdditionalPaint = false;
            mEnableRedrawOnResize = true;
            // The native view stays null until an Initialize overload creates it; until then
            // OnPaint fills the area with white and OnViewChanged raises nothing.
            mView = null;
            // The fields are stored before the null check, but when the check throws the control
            // is disposed in the finally block.
            mSVSMgr = svsMgr;
            mChart = chart;
            this.components = new Container();

            bool constructionSucceeded = false;
            try {
                // Both arguments are required; if either is null the constructor throws
                // ArgumentException.
                if (svsMgr == null || chart == null) {
                    throw new ArgumentException();
                }

                // With UserPaint and AllPaintingInWmPaint, all drawing happens in OnPaint and the
                // background is not erased separately, so the native content is not overwritten
                // before the redraw.
                SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
                UpdateStyles();

                constructionSucceeded = true;
            } finally {
                // If construction throws, the base Control is disposed here so that a half-built
                // window handle is not left behind.
                if (!constructionSucceeded) {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Constructor for View without an attached SVSMgr or GraphicChart.
        /// </summary>
        public unsafe View()
            : base()
        {
            mEnableAdditionalPaint = false;
            mEnableRedrawOnResize = true;
            mView = null;
            // With no SVSMgr and no chart, Chart returns null until a derived class sets them.
            mSVSMgr = null;
            mChart = null;
            this.components = new Container();

            bool constructionSucceeded = false;
            try {
                // Same paint styles as the other constructor, so that drawing goes through OnPaint
                // only.
                SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
                UpdateStyles();

                constructionSucceeded = true;
            } finally {
                if (!constructionSucceeded) {
                    base.Dispose(true);
                }
            }
        }
        /// <summary>
        /// Returns the Graphic attached to this View.
        /// </summary>
        public GraphicChart Chart { get { return mChart; } }

        /// <summary>
        /// Is Additional Drawing Allowed?
        /// </summary>
        public bool EnableAdditionalPaint
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return mEnableAdditionalPaint; }
        }

        /// <summary>
        /// Redraw Allowed on event like ReSize, ...
        /// </summary>
        public bool EnableRedrawOnResize
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return mEnableRedrawOnResize; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { mEnableRedrawOnResize = value; }
        }

        // Methods 
        /// <summary>
        /// Base method to initialize this View. Should only be called once the View is disposed.
        /// </summary>
        /// <param name="maxNbTexts">Maximum number of text allowed to be drawn.</param>
        /// <param name="redraw">Immediate redraw when any property of the View is changed.</param>
        /// <param name="drawTexts">Enable texts to be drawn.</param>
        /// <returns>true if Initialization process succeeded, false otherwise.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool Initialize(ushort maxNbTexts,
    [MarshalAs(UnmanagedType.U1)]
bool redraw,
    [MarshalAs(UnmanagedType.U1)]
bool drawTexts)
        {
            // Uses the CalveRix renderer by default, which is described as the 16-bit software
            // renderer.
            return Initialize(maxNbTexts, redraw, drawTexts, Renderer.CalveRix);
        }

        /// <summary>
        /// Base method to initialize this View. Should only be called once the View is disposed.
        /// </summary>
        /// <param name="maxNbTexts">Maximum number of text allowed to be drawn.</param>
        /// <param name="redraw">Immediate redraw when any property of the View is changed.</param>
        /// <returns>true if Initialization process succeeded, false otherwise.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool Initialize(ushort maxNbTexts,
            [MarshalAs(UnmanagedType.U1)]
bool redraw)
        {
            // Texts are drawn by default.
            return Initialize(maxNbTexts, redraw, true);
        }

        /// <summary>
        /// Base method to initialize this View. Should only be called once the View is disposed.
        /// </summary>
        /// <param name="maxNbTexts">Maximum number of text allowed to be drawn.</param>
        /// <returns>true if Initialization process succeeded, false otherwise.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool Initialize(ushort maxNbTexts)
        {
            // By default the view redraws immediately on a change and draws texts.
            return Initialize(maxNbTexts, true, true);
        }

        /// <summary>
        /// Default redraw of this View.
        /// </summary>
        public void Redraw()
        {
            Redraw(true);
        }

        /// <summary>
        /// Refresh the whole client rect of this View.
        /// </summary>
        public override void Refresh()
        {
            // Refreshes the whole client area by handing it to the rectangle overload of Refresh.
            Rectangle rect = this.ClientRectangle;
            Refresh(rect);
        }

        // Events
        /// <summary>
        /// Raised when final projection/chart state is known.
        /// </summary>
        public event ViewChangedHandler ViewChanged
        {
            // Synchronized add and remove lock this instance, so concurrent subscribe and
            // unsubscribe calls do not lose handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mViewChanged = (ViewChangedHandler)Delegate.Combine(mViewChanged, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mViewChanged = (ViewChangedHandler)Delegate.Remove(mViewChanged, value);
            }
        }

        // Event proxy method for ViewChanged
        /// <summary>
        /// Raises the ViewChanged event.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e"><see cref="ViewEventArgs"/> to pass to the handler</param>
        protected void raise_ViewChanged(object sender, ViewEventArgs e)
        {
            ViewChangedHandler eh = null;
            // The delegate is copied to a local first, so an unsubscribe on another thread between
            // the null check and the call cannot cause a null call.
            eh = this.mViewChanged;
            if (eh != null) {
                eh(sender, e);
            }
        }

        /// <summary>
        /// Saves this View to a stream, with a specific format
        /// </summary>
        /// <param name="stream">where to save this view</param>
        /// <param name="format">image format to save in</param>
        public unsafe void ToImage(Stream stream, ImageFormat format)
        {
            Graphics g = null;
            System.Drawing.Image img = null;

            Size size = this.Size;
            // The bitmap is 16-bit RGB555, so the saved image keeps only 5 bits per colour channel
            // whatever the screen depth; its size is the control size, including any border.
            img = new Bitmap(size.Width, size.Height, PixelFormat.Format16bppRgb555);
            try {

            g = Graphics.FromImage(img);
            IntPtr hdc = g.GetHdc();
            // Copies the native view's device context pixel by pixel (SRCCOPY) into the bitmap;
            // mView must already be initialised.
            Module1.BitBlt((HDC__*)hdc.ToPointer(), 0, 0, size.Width, size.Height, Module1.uc(mView), 0, 0,
    0x00CC0020 /*SRCCOPY*/ );
            // The HDC must be released before the Graphics is disposed or the image is saved,
            // otherwise GDI+ cannot use the bitmap.
            g.ReleaseHdc(hdc);
            if (g != null) {
                g.Dispose();
            }
            // Saving happens after the Graphics is released, so the copied pixels are written out;
            // the stream is left open for the caller.
            img.Save(stream, format);
            } finally {
                if (g != null) {
                    g.Dispose();
                }
                img.Dispose();
            }
        }

        /// <summary>
        /// Draws an image into the view at the specified destination (x/y), with its top-left coordinates at (x/y).
        /// </summary>
        /// <param name="img">Image to be drawn</param>
        /// <param name="destX">Left most corner of the Image to draw</param>
        /// <param name="destY">topmost corner of the Image to draw</param>
        /// <param name="srcX">left source corner</param>
        /// <param name="srcY">top source corner</param>
        public void DrawImage(Image img, short destX, short destY, short srcX, short srcY)
        {
            // Passing -1 for width and height hands the choice of size to the full overload.
            this.DrawImage(img, destX, destY, srcX, srcY, -1, -1);
        }

        /// <summary>
        /// Redraw the given area.
        /// </summary>
        protected override unsafe void OnPaint(PaintEventArgs e)
        {
            // The base handler runs first so that Paint subscribers are called before the native
            // refresh.
            base.OnPaint(e);
            // Before initialisation there is no native view to copy from, so the clipped area is
            // filled with white to avoid leaving stale pixels on screen.
            if (mView != null) {
                this.Refresh(e.ClipRectangle);
            } else {
                e.Graphics.FillRectangle(Brushes.White, e.ClipRectangle);
            }
        }

        /// <summary>
        /// Handles ViewChanged.
        /// Do not forget calling the Base class, otherwise the ViewChanged event will not be raised.
        /// </summary>
        /// <param name="eventArgs">arguments of the ViewChanged event</param>
        protected virtual unsafe void OnViewChanged(ViewEventArgs eventArgs)
        {
            // Events are suppressed until the native view exists, so handlers never see a view
            // that has not been initialised.
            if (mView != null) {
                this.raise_ViewChanged(this, eventArgs);
            }
        }

        /// <summary>
        /// Handles additional paintings, occuring over the classic View painting, after the OnPaint method.
        /// </summary>
        protected
internal virtual void OnAdditionalPaint(PaintEventArgs e)
        {
        }

        /// <summary>
        /// For internal purposes, don't care.
        /// </summary>
        internal unsafe CBView* getNativeView()
        {
            // Exposes the raw native pointer; it is null before initialisation.
            return mView;
        }

        /// <summary>
        /// Disposes the Unmanaged or Managed resources used by this View.
        /// If overriden, do not forget calling the base method.
        /// </summary>
        /// <param name="disposing">true to dispose Unmanaged and managed Resources</param>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]
bool disposing)
        {
            // The finally block makes sure the Control base releases its window handle even when
            // the managed cleanup throws.
            if (disposing) {
                try {
                    DisposeManaged();
                } finally {
                    base.Dispose(true);
                }
            } else {
                base.Dispose(false);
            }
        }
    }
}
