/*
 * Shows a native map view in a WPF element: the native engine draws into a WriteableBitmap, and
 * OnRender paints that bitmap over the element. Two RedrawProxyCbk objects bracket each native
 * redraw. The before call locks the bitmap, and the after call marks it dirty, unlocks it and
 * invalidates the element. GCHandles keep the delegates and the view reachable while native code
 * may call them, and Dispose frees them. ToImage encodes the current bitmap to a stream.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;
using System.IO;

using RenteRen;
using RenteRen.Rendering;
using RenteRen.Fleet;
using RenteRen.Utils.WPF;

namespace RenteRen.Rendering.WPF
{
	//****************************************************************************
	// UIView: Base class for all views
	// This is the main user interface component which provide acess to
	// zoom, pan, tilt functions and is used to control finger's navigation
	//****************************************************************************

	public unsafe partial class UIView : System.Windows.FrameworkElement, System.IDisposable
	{
		/// <summary>
		/// Backing delegate for ViewChanged. The add and remove accessors swap in a new combined
		/// delegate under a lock on this instance, so readers need no lock.
		/// </summary>
		private ViewChangedHandler mViewChanged;

		private protected bool mEnableRedrawOnResize;
		/// <summary>
		/// Native view; while it is null, OnRender, ToImage and OnViewChanged do nothing, and
		/// Dispose sets it back to null.
		/// </summary>
		private protected unsafe RenteRenCs.CBView* mView;
		private protected SVSMgr mSVSMgr;
		private protected GraphicChart mChart;
		private protected FleetMgr mFleetMgr;
		/// <summary>
		/// Render target shared with the native redraw: the redraw callbacks lock and unlock it,
		/// OnRender paints it and ToImage encodes it.
		/// </summary>
		private protected WriteableBitmap mBitmap;
		/// <summary>
		/// Like the other GCHandle fields, a default instance reports IsAllocated false, so Dispose
		/// frees only handles that were actually allocated.
		/// </summary>
		private protected GCHandle mSVSFilterDegGCh;
		// Already allocate during the redraw process called by clojure only once
		private protected RedrawProxyCbk mBeforeRedrawCbk;
		// This object shall be kept locked for the time of the cbk call because
		// there is no link kept between it and the clojure
		// Locks it before the redraw process and unlock it after.
		// Keep in memory our cbk in safe as code as the proxy of this delegation is on the clojure 
		private protected RedrawDelegate mBeforeRedrawDeg;
		private protected GCHandle mBeforeRedrawDegGCh;
		// *******************************************************************************************
		// Already allocate during the redraw process called by clojure only once
		private protected RedrawProxyCbk mAfterRedrawCbk;
		// This object shall be kept locked for the time of the cbk call because
		// there is no link kept between it and the clojure
		// Locks it before the redraw process and unlock it after.
		// Keep in memory our cbk in safe as code as the proxy of this delegation is on the clojure 
		private protected RedrawDelegate mAfterRedrawDeg;
		private protected GCHandle mAfterRedrawDegGCh;
		// *******************************************************************************************
		// No proxy as we call directly from SDK in unsafe scope
		private protected GCHandle mClassIDCompareDegGCh;

		public UIView()
		{
			this.mEnableRedrawOnResize = true;
			mView = null;
			mSVSMgr = null;
			mChart = null;
			mFleetMgr = null;
			mBitmap = null;
			mBeforeRedrawCbk = null;
			mBeforeRedrawDeg = null;
			mAfterRedrawCbk = null;
			mAfterRedrawDeg = null;
		}

		// Gets the graphic chart, which are used to render views
		public GraphicChart Chart
		{
			get { return mChart; }
		}

		/// <summary>
		/// Flags combine bitwise: NoRaster | NoVector is 0x06 and skips both raster and vector
		/// drawing, while None (0) sets no bit.
		/// </summary>
		[System.Flags]
		public enum RedrawOptions
		{
			None = 0x00,								// No special rendering, redraws all the map
			NoRedraw = 0x01,							// Don't redraw cache, use VectorMap as a cache
			NoRaster = 0x02,							// Don't redraw raster
			NoVector = 0x04,							// Don't redraw vector
		}

		public bool EnableRedrawOnResize
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return mEnableRedrawOnResize; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { mEnableRedrawOnResize = value; }
		}

		public void Redraw()
		{
			Redraw(true);
		}

		// EventResize: ViewChanged
		public event ViewChangedHandler ViewChanged
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				mViewChanged = (ViewChangedHandler)System.Delegate.Combine(mViewChanged, value);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				mViewChanged = (ViewChangedHandler)System.Delegate.Remove(mViewChanged, value);
			}
		}

		protected void raise_ViewChanged(object sender, ViewEventArgs e)
		{
			// The delegate is copied to a local first, so a handler removed on another thread
			// between the null check and the call cannot leave a null to invoke.
			ViewChangedHandler handler = null;
			handler = mViewChanged;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		// Export view into a image
		public void ToImage(System.IO.Stream stream, string format)
		{
			unsafe
			{
				// With no native view or bitmap the call returns without writing and without
				// checking its arguments, so a null stream or format is rejected only once both
				// exist.
				if (mView != null && mBitmap != null)
				{
					if (stream == null || format == null)
						throw new System.ArgumentNullException();

					BitmapEncoder lBmpEncoder = null;
					// Format matching ignores case, and anything unrecognised falls back to BMP:
					// "PNG" picks the PNG encoder, while "webp" gets a BMP.
					format = format.ToLower();
					if (format == "jpg" || format == "jpeg")
						lBmpEncoder = new JpegBitmapEncoder();
					else if (format == "png")
						lBmpEncoder = new PngBitmapEncoder();
					else if (format == "gif")
						lBmpEncoder = new GifBitmapEncoder();
					else if (format == "tif" || format == "tiff")
						lBmpEncoder = new TiffBitmapEncoder();
					else
						lBmpEncoder = new BmpBitmapEncoder();
					lBmpEncoder.Frames.Add(BitmapFrame.Create(mBitmap));
					lBmpEncoder.Save(stream);
					System.IDisposable disposable = lBmpEncoder as System.IDisposable;
					if (disposable != null) { disposable.Dispose(); }
				}
			}
		}

		// DrawImage : draw Image onto View
		public void DrawImage(Image img, short destX, short destY, short srcX, short srcY)
		{
			DrawImage(img, destX, destY, srcX, srcY, -1, -1);
		}

		protected virtual void OnViewChanged(ViewEventArgs eventArgs)
		{
			unsafe
			{
				if (mView != null)
					raise_ViewChanged(this, eventArgs);
			}
		}

		protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
		{
			base.OnRender(drawingContext);

			if (mBitmap == null || mView == null)
				return;  

			System.Windows.Rect rect = new System.Windows.Rect(new System.Windows.Point(0, 0), this.RenderSize);
			drawingContext.DrawImage(this.mBitmap, rect); 			
		}

		// Internal usage
		internal unsafe RenteRenCs.CBView* getNativeView()
		{
			return mView;
		}

		internal WriteableBitmap GetBitmap()
		{
			return mBitmap;
		}

		/// <summary>
		/// Only the disposing path does work. It drops the view, bitmap and chart references, frees
		/// any allocated handles and disposes both redraw proxies.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				unsafe
				{
					// Dispose managed resources.
					if (mView != null)
					{
						this.mView = null;
					}
					if (mBitmap != null)
					{
						mBitmap = null;
					}
					if (mChart != null)
					{
						mChart = null;
					}
					if (mSVSFilterDegGCh.IsAllocated)
					{
						mSVSFilterDegGCh.Free();
					}

					// Free cbks  
					if (mBeforeRedrawCbk != null)
					{
						// The delegate's handle is freed before the proxy releases its own handle
						// to this view, so afterwards neither handle keeps the delegate or the
						// view alive.
						if (mBeforeRedrawDegGCh.IsAllocated)
						{
							mBeforeRedrawDegGCh.Free();
						}
						mBeforeRedrawCbk.Dispose();
						mBeforeRedrawCbk = null;
					}
					if (mAfterRedrawCbk != null)
					{
						if (mAfterRedrawDegGCh.IsAllocated)
						{
							mAfterRedrawDegGCh.Free();
						}
						mAfterRedrawCbk.Dispose();
						mAfterRedrawCbk = null;
					}
					if (mClassIDCompareDegGCh.IsAllocated)
						mClassIDCompareDegGCh.Free();
				}
			}
		}
		public void Dispose()
		{
			// This object will be cleaned up by the Dispose method
			Dispose(true);
			// Take yourself off the Finalization queue
			GC.SuppressFinalize(this);
		}
	}

	// *****************************************************************
	// For internal use only: proxy class for delegate
	internal class RedrawProxyCbk : IDisposable
	{
		/// <summary>
		/// Selects the role in RedrawCbk: true locks the bitmap before drawing, and false publishes
		/// it after drawing.
		/// </summary>
		internal bool mBefore;
		internal System.IntPtr mHandle;

		public RedrawProxyCbk(UIView view, [MarshalAs(UnmanagedType.U1)] bool before)
		{
			this.mBefore = before;
			// GCHandle.Alloc makes a normal handle, so the view stays alive until Destroy frees
			// it, even if nothing else references the view.
			mHandle = GCHandle.ToIntPtr(GCHandle.Alloc(view));
		}

		private void Destroy()
		{
			if (mHandle != System.IntPtr.Zero)
			{
				GCHandle gch = (GCHandle)mHandle;
				gch.Free();
				mHandle = System.IntPtr.Zero;
			}
		}

		public System.IntPtr GetSafeHandle()
		{
			return mHandle;
		}

		public unsafe void RedrawCbk(RenteRenCs.CBView* inView, RenteRenCs.TB_2D_RECT* inClipRegion, System.IntPtr inUserData)
		{
			UIView correspondingView = null;
			correspondingView = null;
			WriteableBitmap bitmap;
			// The view comes from inUserData, not from mHandle, so the user data must be a
			// GCHandle to a UIView.
			GCHandle g = (GCHandle)inUserData;
			correspondingView = g.Target as UIView;
			bitmap = correspondingView.GetBitmap();
			if (bitmap != null)
			{
				// Each redraw must call the before proxy and then the after proxy, because
				// WriteableBitmap throws if AddDirtyRect or Unlock runs on a bitmap that isn't
				// locked.
				if (mBefore == true)
				{
					bitmap.Lock();
				}
				else
				{
					// Marks the whole bitmap dirty, so WPF refreshes every pixel and inClipRegion
					// is not used; an 800 x 600 bitmap gives the rect (0, 0, 800, 600).
					System.Windows.Int32Rect rect = new System.Windows.Int32Rect(0, 0, bitmap.PixelWidth, bitmap.PixelHeight);
					bitmap.AddDirtyRect(rect);
					bitmap.Unlock();
					correspondingView.InvalidateVisual();
				}
			}
		}

		// IDisposable
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				Destroy();
			}

		}
		public void Dispose()
		{
			// Take yourself off the Finalization queue
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
